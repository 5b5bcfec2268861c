/*
 * When the component wakes, it adds one BoostShopItem to the grid for each BoostLibrary entry. It
 * then sets the grid height to the item count times the cell height plus spacing.
 */
using UnityEngine;

public class BoostsPanel : Garmerel.UI.Panel {
	public BoostsPanel()
	{
	}
	public override void Present (params object[] completion)
	{
		base.Present (completion);
	}
	void Awake ()
	{
		LoadItems ();
	}

	void LoadItems ()
	{
		float length = 0f;
		foreach( var item in BoostLibrary.instance.items )
		{
			CreateItem( item );
			length += grid.cellSize.y + grid.spacing.y;
		}
		grid.GetComponent<RectTransform>().sizeDelta = new Vector2(grid.GetComponent<RectTransform>().sizeDelta.x, length);
	}

	public void CreateItem(BoostLibItem libItem)
	{
		GameObject item = CreateItem ();
		BoostShopItem shopItem = item.GetComponent<BoostShopItem>();
		shopItem.Init( libItem );
	}

	public void DestroyPanel()
	{
		DestroyIt();	
	}

}
