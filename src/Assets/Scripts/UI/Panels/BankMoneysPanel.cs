/*
 * Lists buyable currency packs in a scrollable grid and credits the user after a store purchase.
 * Present moves the panel under the scene object named ScrollablePanelParent and asks
 * AndroidBankManager for the products whose identifiers are in the bank library. The callback
 * builds an item for each library entry the store returned. Each item's buy action goes to Buy,
 * which passes the sku to AndroidBankManager.Purchase with OnPurchaseSuccessful as the completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BankMoneysPanel : Garmerel.UI.Panel 
{
	public BankMoneysPanel()
	{
	}
	public override void Present (params object[] completion)
	{
		base.Present (completion);
		// GameObject.Find returns null when no object has that name, so the scene must contain
		// that object before Present runs.
		transform.parent = GameObject.Find( "ScrollablePanelParent" ).transform;
		AndroidBankManager.instance.GetProducts ( OnProductsGet, BankLibrary.instance.identifiers.ToArray ());

	}

	void OnProductsGet(BankManager.productRetrieveResults result, List<GoogleSkuInfo> infos )
	{
		Debug.Log ("Products get. Count = "  + infos.Count );
		float length = 0f;
		foreach( var item in BankLibrary.instance.GetCurrencyBucks() )
		{
			// A library entry with no matching store product gets no item and adds no height.
			var info = infos.Find(i => i.productId == item.identifier );
			if ( info != null )
			{
				var bankBucksItem = CreateItem().GetComponent<BankBucksItem>();
				bankBucksItem.Load( item, info.price, Buy );
				// Each item adds one cell height plus spacing, so cells of 100 with spacing of 10
				// and three matched products give a grid height of 330.
				length += grid.cellSize.y + grid.spacing.y;
			}else
			{
				Debug.Log("Bank lib item with indentifier '" + item.identifier + "' not found!" );
			}
		}
		// Only the height changes, and the width keeps its current value.
		grid.GetComponent<RectTransform>().sizeDelta = new Vector2(grid.GetComponent<RectTransform>().sizeDelta.x, length);
	}

	void OnPurchaseSuccessful (string productIdentifier)
	{
		Debug.Log ("@@@@@@@@@@@@@ PURCHASED "  + productIdentifier );
		var libItem = BankLibrary.instance.GetByIdentifier ( productIdentifier );
		var amount  = libItem.amount;  
		// The pack amount is added to the currency at index 1 of PriceLibrary.CURRENCY, and the
		// user data is saved before Consume is requested for the product.
		UserData.instance.money.AddCount( PriceLibrary.CURRENCY[1], amount );
		QuestManager.instance.ReportShopQuest( ShopQuest.ShopActionType.buy, ShopQuest.ItemType.coins );
		UserData.instance.Save ();
		AndroidBankManager.instance.Consume ( productIdentifier );
	}

	/// <summary>
	/// This overload has no store info, so it creates an item for every library entry with the same
	/// fixed price text and sums heights the same way.
	/// </summary>
	void OnProductsGet (BankManager.productRetrieveResults obj)
	{
		float length = 0f;
		foreach( var item in BankLibrary.instance.GetCurrencyBucks() )
		{
			var bankBucksItem = CreateItem().GetComponent<BankBucksItem>();
			bankBucksItem.Load( item, "100 usd", Buy );
			length += grid.cellSize.y + grid.spacing.y;
		}
		grid.GetComponent<RectTransform>().sizeDelta = new Vector2(grid.GetComponent<RectTransform>().sizeDelta.x, length);
	}
	void Buy(string sku)
	{
		AndroidBankManager.instance.Purchase ( OnPurchaseSuccessful, sku );
	}	
	public void DestroyPanel()
	{
		DestroyIt();
	}
}
