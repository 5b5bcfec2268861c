/*
 * Price entries looked up by name. Init only publishes the static instance and builds no id index,
 * so GetItem scans the list and returns the first name match, or null.
 */
using System.Collections.Generic;

[System.Serializable]
public class PriceLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<PriceLibItem> items = new List<PriceLibItem>();

	public static string[] CURRENCY = new string[] { "currency", "currency2" };

	public static PriceLibrary instance { get; private set; }

	public override void Init()
	{
		instance = this;
	}

	public PriceLibItem GetItem(string name)
	{
		return items.Find( (PriceLibItem i) => { return i.name == name; } );
	}
}
