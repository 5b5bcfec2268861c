/*
 * Id-indexed list of boost entries. Init builds the index and publishes the static instance, after
 * which GetItem returns the entry, or null for an unknown id.
 */
using System.Collections.Generic;

[System.Serializable]
public class BoostLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<BoostLibItem> items = new List<BoostLibItem>();

	public static BoostLibrary instance { get; private set; }

	public override void Init()
	{
		Init(items);

		instance = this;
	}

	public BoostLibItem GetItem(int id)
	{
		return (BoostLibItem)GetBaseItem(id);
	}
}
