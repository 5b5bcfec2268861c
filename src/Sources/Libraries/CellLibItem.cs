/// <summary>
/// Cell entry: a points value plus the obstacle property for that cell.
/// </summary>
[System.Serializable]
public class CellLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public int points;
	[UnityEngine.SerializeField]
	public ObstacleProperty obstacleProperty;
}
