/// <summary>
/// Wraps a Template; ReverseTemplate copies its obstacles and boosts into fresh 3 by 6 grids with
/// the height axis flipped.
/// </summary>
[System.Serializable]
public class TemplateLibItem : BaseLibItem
{
	[UnityEngine.SerializeField]
	public Template template;

	public void ReverseTemplate()
	{
		template.obstaclesReverse = new int[3,6];
		template.boostsReverse = new int[3,6];

		foreach(var obs in template.obstacles) {
			// Height h lands in row 5 - h; for example, an obstacle at width 1, height 0 goes to
			// [1,5]. Width must be 0 to 2 and height 0 to 5.
			template.obstaclesReverse[obs.width, 5 - obs.height] = obs.val;
		}

		foreach(var boost in template.boosts) {
			template.boostsReverse[boost.width, 5 - boost.height] = boost.val;
		}
	}
}
