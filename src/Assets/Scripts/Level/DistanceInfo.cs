using System.Collections.Generic;

// Distances of the run for the distance quests
[System.Serializable]
public class DistanceInfo
{
	public int distance;
	public int withoutCoinsDistance;
	public int withoutObstacleDistance;
	public int withoutCabbageDistance;
	// Distance run with each boost, by boost id
	public Dictionary<int, int> boostsDistance = new Dictionary<int, int>();
}
