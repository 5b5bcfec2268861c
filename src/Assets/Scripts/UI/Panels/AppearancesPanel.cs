/*
 * On Awake, builds one SkinShopItem row for each SkinLibrary entry through the Panel base's
 * CreateItem and initializes the row from that entry; Present and the constructor add nothing
 * beyond the base.
 */
using UnityEngine;
using Garmerel.UI;

public class AppearancesPanel : Panel {

    public AppearancesPanel()
    {
        
    }

    public override void Present(params object[] completion)
    {
        base.Present(completion);
    }

    void Awake()
    {
        LoadItems();
    }

    private void LoadItems()
    {
        foreach (SkinLibItem item in SkinLibrary.instance.items)
        {
            CreateItem(item);
        }
    }
    
    public void CreateItem(SkinLibItem libItem)
    {
        GameObject ent = CreateItem();

        SkinShopItem button = ent.GetComponent<SkinShopItem>();

        button.Init(libItem);
    }

    public void DestroyPanel()
    {
        DestroyIt();
    }
}
