/*
 * Holds the bank entries; Init indexes them by id through BaseLibrary and then publishes the
 * static instance. The other lookups scan the items list directly: by identifier, or by currency
 * code 1 or 2. Currency results are sorted by ascending amount and can also be taken as identifier
 * lists.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class BankLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<BankLibItem> items = new List<BankLibItem>();

	public static BankLibrary instance { get; private set; }

	public override void Init()
	{
		Init(items);

		instance = this;
	}

	public BankLibItem GetItem(int id)
	{
		return (BankLibItem)GetBaseItem(id);
	}

	/// <summary>
	/// Linear scan returning the first entry with a matching identifier, or null when none matches.
	/// </summary>
	public BankLibItem GetByIdentifier(string identifier)
	{
		foreach(var item in items) {
			if(item.identifier == identifier) {
				return item;
			}
		}

		return null;
	}

	public List<BankLibItem> GetCurrencyCoins()
	{
		List<BankLibItem> list = new List<BankLibItem>();

		foreach(var item in items) {
			if(item.currency == 1) {
				list.Add(item);
			}
		}

		// Ascending by amount; for example, amounts 500 and 100 come back as 100 then 500.
		list.Sort((a, b) => { return a.amount - b.amount; });

		return list;
	}

	public List<BankLibItem> GetCurrencyBucks()
	{
		List<BankLibItem> list = new List<BankLibItem>();

		foreach(var item in items) {
			if(item.currency == 2) {
				list.Add(item);
			}
		}

		list.Sort((a, b) => { return a.amount - b.amount; });

		return list;
	}

	public List<string> coinsIdentifiers {
		get {
			List<string> list = new List<string>();

			foreach(var item in GetCurrencyCoins()) {
				list.Add(item.identifier);
			}

			return list;
		}
	}

	public List<string> bucksIdentifiers {
		get {
			List<string> list = new List<string>();

			foreach(var item in GetCurrencyBucks()) {
				list.Add(item.identifier);
			}

			return list;
		}
	}

	/// <summary>
	/// Every entry's identifier in list order, whatever its currency.
	/// </summary>
	public List<string> identifiers {
		get {
			List<string> list = new List<string>();
			
			foreach(var item in items) {
				list.Add(item.identifier);
			}
			
			return list;
		}
	}
}
