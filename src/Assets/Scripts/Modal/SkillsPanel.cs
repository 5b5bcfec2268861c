/*
 * Buff shop panel that creates one grid item for each BuffLibrary entry on Awake and, only in the
 * level scene, shows its background and a back button to location info.
 */
using UnityEngine;
using UnityEngine.UI;

using Garmerel.UI;
using Garmerel.Utils;

public class SkillsPanel : Panel {

	[SerializeField]
	private Button backBtn;
	
	public override void Present(params object[] completion)
	{
		base.Present(completion);
		// Zero offsets stretch the panel to fill its parent rect.
		GetComponent<RectTransform>().offsetMin = Vector2.zero;
		GetComponent<RectTransform>().offsetMax = Vector2.zero;
	}
	
	private void Awake()
	{	
		if (SceneManager.instance.scene == Scenes.LevelScene)
		{
			GetComponent<Image>().enabled = true;
			
			backBtn.gameObject.SetActive(true);
			backBtn.onClick.AddListener(() => {
				Dismiss();
				WindowsDelegate.instance.ShowLocationInfo(LevelController.id, LevelController.availableBuffsID);
			});
		}
		LoadItems();
	}
	
	private void LoadItems()
	{
		float height = 0.0f;
		foreach (BuffLibItem item in BuffLibrary.instance.items)
		{
			CreateItem(item);
			// Each item adds one cell height plus spacing: 5 items with 100 and 10 give 550.
			height += grid.cellSize.y + grid.spacing.y;
		}
		grid.GetComponent<RectTransform>().sizeDelta = new Vector2(grid.GetComponent<RectTransform>().sizeDelta.x, height);
	}
	
	public void CreateItem(BuffLibItem buffLibItem)
	{
		GameObject go = CreateItem();
		BuffShopItem item = go.GetComponent<BuffShopItem>();
		item.Init(buffLibItem);
	}

	public void DestroyPanel()
	{
		DestroyIt();
	}
}
