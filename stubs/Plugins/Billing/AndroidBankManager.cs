// Stands in for the Google Play billing plug-in's bank manager (the game's BankManager on Android).
// No store: GetProducts lists the requested SKUs found in the catalog below with their prices, Purchase
// stays unpaid unless a test sets pay, and Consume gives back a bought SKU so it can be bought again.
using System;
using System.Collections.Generic;

using UnityEngine;

public class AndroidBankManager : BankManager
{
	// The store's products: SKU and its price as the store formats it.
	private static readonly Dictionary<string, string> catalog = new Dictionary<string, string>
	{
		{ "coins_1", "$0.99" },
		{ "coins_2", "$1.99" },
		{ "coins_3", "$4.99" },
		{ "coins_4", "$9.99" },
		{ "coins_5", "$19.99" },
		{ "bucks_1", "$0.99" },
		{ "bucks_2", "$1.99" },
		{ "bucks_3", "$4.99" },
		{ "bucks_4", "$9.99" },
		{ "bucks_5", "$19.99" }
	};

	// Only a test sets this: true for a SKU makes its purchase paid.
	public static Func<string, bool> pay;

	private readonly List<string> owned = new List<string>();

	public static new AndroidBankManager instance
	{
		get { return (AndroidBankManager)BankManager.instance; }
	}

	public void GetProducts(Action<productRetrieveResults, List<GoogleSkuInfo>> callback, string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			string price;
			if (catalog.TryGetValue(sku, out price))
			{
				infos.Add(new GoogleSkuInfo { productId = sku, price = price });
			}
		}
		callback(productRetrieveResults.Success, infos);
	}

	public void Purchase(Action<string> success, string sku)
	{
		if (catalog.ContainsKey(sku) && !owned.Contains(sku) && pay != null && pay(sku))
		{
			owned.Add(sku);
			success(sku);
		}
		else
		{
			Debug.Log("Purchase of " + sku + " cancelled: not paid");
		}
	}

	public void Consume(string sku, Action<string> callback = null)
	{
		if (owned.Remove(sku) && callback != null)
		{
			callback(sku);
		}
	}
}
