/*
 * Builds the coin bank list from the store. Present moves the panel under the
 * ScrollablePanelParent object and requests products for every BankLibrary identifier. The
 * two-argument OnProductsGet then creates one BankCoinItem, priced by the store, for each coin
 * entry the store returned. A tap runs Buy, which starts a purchase; OnPurchaseSuccessful then
 * credits the coins, reports the quest, saves and consumes the product.
 */
using UnityEngine;
using Garmerel.UI;

public class BankCoinsPanel : Panel {

    public BankCoinsPanel()
    {
        
    }

    public override void Present (params object [ ] completion)
	 {
        base.Present(completion);
		
        transform.parent = GameObject.Find("ScrollablePanelParent").transform;

        AndroidBankManager.instance.GetProducts ( OnProductsGet , BankLibrary.instance.identifiers.ToArray() ) ;
    }
	
    private void OnProductsGet( BankManager.productRetrieveResults result , System.Collections.Generic.List<GoogleSkuInfo> infos )
    {
        Debug . Log ( "Products get. Count = " + infos . Count ) ;
        
        float gridSize = 0 ;

        foreach ( BankLibItem lib in BankLibrary.instance.GetCurrencyCoins() )
        {
            // A coin entry with no store product of the same identifier gets no row and is only
            // logged.
            GoogleSkuInfo info = infos . Find ( ( GoogleSkuInfo i ) => {
                return i.productId == lib.identifier ;
            } ) ;
            
            if ( info != null )
            {
                BankCoinItem item = CreateItem().GetComponent<BankCoinItem>();

                item.Load(lib, info.price, Buy);

                // The grid height adds cell height plus spacing for each shown row; three rows of
                // 200 with spacing 10 give 630.
                gridSize += grid.cellSize.y + grid.spacing.y;
            }
            else
            {
                Debug . Log ( "Bank lib item with indentifier '" + lib.identifier + "' not found!" ) ;
            }
        }
		
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(grid.GetComponent<RectTransform>().sizeDelta.x, gridSize);
    }

    private void OnPurchaseSuccessful(string productIdentifier)
    {
        Debug.Log("@@@@@@@@@@@@@ PURCHASED " + productIdentifier);
        // The amount comes from the library entry matched by identifier and is added to the first
        // currency.
        int count = BankLibrary.instance.GetByIdentifier ( productIdentifier ).amount;
        UserData.instance.money.AddCount(PriceLibrary.CURRENCY[0], count);
        QuestManager.instance.ReportShopQuest(ShopQuest.ShopActionType.buy, ShopQuest.ItemType.coins);
        // The coins are saved before the product is consumed.
        UserData.instance.Save();
        AndroidBankManager.instance.Consume(productIdentifier, null);
    }

    private void OnProductsGet( BankManager.productRetrieveResults result )
    {
        float gridSize = 0 ;

        foreach ( BankLibItem lib in BankLibrary.instance.GetCurrencyCoins() )
        {

            BankCoinItem item = CreateItem().GetComponent<BankCoinItem>();

            item.Load(lib, "100 usd", Buy);

            gridSize += grid.cellSize.y + grid.spacing.y;
        }

        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(grid.GetComponent<RectTransform>().sizeDelta.x, gridSize);
    }
    
    private void Buy(string sku)
    {
        AndroidBankManager.instance.Purchase(OnPurchaseSuccessful, sku);
    }

    public void DestroyPanel()
    {
        DestroyIt();
    }
}
