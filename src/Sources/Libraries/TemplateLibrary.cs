/*
 * Id-indexed list of template entries. Init builds the index, publishes the static instance, then
 * builds each template's reversed grids, so those arrays exist only after Init.
 */
using System.Collections.Generic;

[System.Serializable]
public class TemplateLibrary : BaseLibrary
{
	[UnityEngine.SerializeField]
	public List<TemplateLibItem> items = new List<TemplateLibItem>();
	
	public static TemplateLibrary instance { get; private set; }

	public override void Init()
	{
		Init(items);
		
		instance = this;

		foreach(var item in items) {
			item.ReverseTemplate();
		}
	}
	
	public TemplateLibItem GetItem(int id)
	{
		return (TemplateLibItem)GetBaseItem(id);
	}
}
