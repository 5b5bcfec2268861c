/*
 * Id-indexed list of cell entries. Init builds the index and publishes the static instance, after
 * which GetItem returns the entry, or null for an unknown id.
 */
using System.Collections.Generic;

[System.Serializable]
public class CellLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<CellLibItem> items = new List<CellLibItem>();
	
	public static CellLibrary instance { get; private set; }

	public override void Init()
	{
		Init(items);
		
		instance = this;
	}
	
	public CellLibItem GetItem(int id)
	{
		return (CellLibItem)GetBaseItem(id);
	}
}
