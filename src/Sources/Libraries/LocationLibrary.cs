/*
 * Id-indexed list of location entries. Init builds the index and publishes the static instance,
 * and GetItem then returns an entry, or null for an unknown id.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using UnityEngine;

[System.Serializable]
public class LocationLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<LocationLibItem> items = new List<LocationLibItem>();
	
	public static LocationLibrary instance { get; private set; }
	
	public override void Init()
	{
		Init(items);
		
		instance = this;
	}
	
	public LocationLibItem GetItem(int id)
	{
		return (LocationLibItem)GetBaseItem(id);
	}
}
