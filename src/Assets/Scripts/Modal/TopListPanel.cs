/*
 * Sizes its grid from the child count on Awake and moves under ScrollablePanelParent when
 * presented.
 */
using UnityEngine;
using UnityEngine.UI;

using Garmerel.UI;

public class TopListPanel : Panel {

	private void Awake()
	{
		SetHeight();
	}
	
	private void SetHeight()
	{
		// Fixed row height: 10 rows give 724.6.
		float height = grid.transform.childCount * 72.46f;
		RectTransform rt = grid.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
	}
	
	public override void Present(params object[] completion)
	{
		base.Present(completion);
		transform.parent = GameObject.Find("ScrollablePanelParent").transform;
	}
	
	public void DestroyPanel()
	{
		DestroyIt();
	}
}
