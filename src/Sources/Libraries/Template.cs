using System.Collections.Generic;

// A block of 6 rows of 3 cells: obstacle and pick-up ids
[System.Serializable]
public class Template
{
	[UnityEngine.SerializeField]
	public List<SArray> obstacles;
	[UnityEngine.SerializeField]
	public List<SArray> boosts;

	// [width, 5 - height], made by TemplateLibItem.ReverseTemplate
	public int[,] obstaclesReverse;
	/// <summary>
	/// Same layout as obstaclesReverse. Unity does not serialize two-dimensional arrays, so both
	/// stay null in a loaded asset until filled.
	/// </summary>
	public int[,] boostsReverse;
}
