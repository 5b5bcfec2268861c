/// <summary>
/// Base for libraries that index their entries by id. Subclasses pass their lists to the generic
/// Init and cast lookups back to their own entry type.
/// </summary>
[System.Serializable]
public abstract class BaseLibrary
{
	protected System.Collections.Generic.Dictionary<int, BaseLibItem> itemsDict = new System.Collections.Generic.Dictionary<int, BaseLibItem>();

	public abstract void Init();

	protected void Init<T>(System.Collections.Generic.List<T> itemsList)
	{
		foreach(var item in itemsList) {
			var baseItem = item as BaseLibItem;

			// Dictionary.Add throws on a duplicate id. That includes duplicates across several
			// lists fed into one library, and a second Init of the same instance.
			itemsDict.Add(baseItem.id, baseItem);
		}
	}

	protected BaseLibItem GetBaseItem(int id)
	{
		if(itemsDict.ContainsKey(id)) {
			return itemsDict[id];
		}

		return null;
	}
}
