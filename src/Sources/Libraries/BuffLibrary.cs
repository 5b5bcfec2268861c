/*
 * Id-indexed list of buff entries. Init builds the index and publishes the static instance, after
 * which GetItem returns the entry, or null for an unknown id.
 */
using System.Collections.Generic;

[System.Serializable]
public class BuffLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<BuffLibItem> items = new List<BuffLibItem>();

	public static BuffLibrary instance { get; private set; }

	public override void Init()
	{
		Init(items);

		instance = this;
	}

	public BuffLibItem GetItem(int id)
	{
		return (BuffLibItem)GetBaseItem(id);
	}
}
