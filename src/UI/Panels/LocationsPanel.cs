/*
 * Builds a two-column grid of location buttons sorted by id, followed by one extra locked button
 * that only shows an alert. Present hides the back button and builds the grid. Show hides the back
 * button again and asks every stored button to refresh its unlock and cache state. Only the real
 * location buttons are kept in locationButtons, so the locked placeholder is never refreshed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocationsPanel : Garmerel.UI.Panel {

	[SerializeField] private GameObject buttonObject;
	private float rowSizeY;

	List<LocationButton> locationButtons = new List<LocationButton>();

	private void Awake() {
		
	}

	public override void Present(params object[] completion)
	{
		base.Present (completion);
		MenuUI.HideBackButton();
		LoadButtons();
	}

	private void LoadButtons() {
		RectTransform rt = grid.GetComponent<RectTransform>();

		rowSizeY = grid.cellSize.y + grid.spacing.y;

		float totalHeight = 0;

		List <LocationLibItem> libItems = new List<LocationLibItem>(LocationLibrary.instance.items);
		libItems.Sort(delegate (LocationLibItem a, LocationLibItem b) {
			// The subtraction comparator sorts ids in ascending order.
			return a.id - b.id;
		});

		for (int i = 0; i < libItems.Count; i++) {
			// A row height is added at each even index, which is once per pair, so five locations
			// add three rows.
			if (i % 2 == 0) {
				totalHeight += rowSizeY;
			}
			GameObject go = (GameObject)Instantiate(buttonObject, Vector3.zero, Quaternion.identity);
			LocationButton lb = go.GetComponent<LocationButton>();
			go.transform.SetParent(grid.transform);
			go.transform.localScale = Vector3.one;
			lb.SetLevelID(libItems[i].id);
			locationButtons.Add(lb);
		}

		// An even count means the placeholder starts a new row. Four locations give two rows plus
		// one, while five have already left a free slot in the third row.
		if ( (libItems.Count % 2) == 0) {
			totalHeight += rowSizeY;
		}
		GameObject underConstructionObject = (GameObject)Instantiate(buttonObject, Vector3.zero, Quaternion.identity);
		LocationButton underConstructionButton = underConstructionObject.GetComponent<LocationButton>();
		// The placeholder takes id 0, and its image, name and callback are then replaced.
		underConstructionButton.SetLevelID(0);
		underConstructionButton.SetImage( Resources.Load<Sprite>( "Previews/preview_lock") );
		underConstructionButton.SetName ( LocaleManager.instance.GetItem("locationButtonUnderConstruction") );
		underConstructionButton.DisableCount( true );
		underConstructionButton.SetCallback (()=> {
				WindowsDelegate.instance.ShowAlert( LocaleManager.instance.GetItem("alertLocationUnderConstructionTitle"), LocaleManager.instance.GetItem("alertLocationUnderConstructionText"));
		});
		underConstructionObject.transform.SetParent(grid.transform);
		underConstructionObject.transform.localScale = Vector3.one;
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, totalHeight);


	}
	public override void Show ()
	{
		base.Show ();
		MenuUI.HideBackButton ();
		foreach( var button in locationButtons )
		{
			button.CheckUnlock ();
			button.CheckCacheStatus ();
		}
	}
	public void DestroyPanel()
	{
		DestroyIt();
	}
}
