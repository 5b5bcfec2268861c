/*
 * Id-indexed list of skin entries. Init builds the index and publishes the static instance, after
 * which GetItem returns the entry, or null for an unknown id.
 */
using System.Collections.Generic;

[System.Serializable]
public class SkinLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<SkinLibItem> items = new List<SkinLibItem>();
	
	public static SkinLibrary instance { get; private set; }
	
	public override void Init()
	{
		Init(items);
		
		instance = this;
	}
	
	public SkinLibItem GetItem(int id)
	{
		return (SkinLibItem)GetBaseItem(id);
	}
}
