/*
 * Drives one buff row in the shop. Init shows the title, description, effect, price, owned count
 * and icon for a BuffLibItem. The buy button charges the item's price and adds one buff when the
 * player's money covers it; otherwise it shows a no-currency alert. Tapping the row toggles its
 * description, and the static lastShopItem closes whichever other BuffShopItem was open last. Init
 * must come before any buy click, because the listener reads libItem.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System.Collections ;
using Garmerel ;

public class BuffShopItem : MonoBehaviour {

    [ SerializeField ]
    private Text name ;

    [ SerializeField ]
    private Text count;

    [ SerializeField ]
    private Text effectText ;

    [ SerializeField ]
    private Text description ;

    [ SerializeField ]
    private Text priceText ;
    
    [ SerializeField ]
    private Image priceIcon ;

    [ SerializeField ]
    private Image icon ;
	
	[ SerializeField ]
	private Button buyButton;
	
	
    [ HideInInspector ]
    private Animator animator ;
    
  
    private bool isDescription ;

    private int price ;
	
    private BuffLibItem libItem ;
	
    /// <summary>
    /// Shared across all BuffShopItem instances but kept apart from BoostShopItem's, so only rows
    /// of this type close each other.
    /// </summary>
    private static BuffShopItem lastShopItem ;
	
	
    private void Awake ()
    {
        animator = GetComponent < Animator > () ;

        GetComponent < Button > ().onClick.AddListener ( () => {

            if ( isDescription )
            {
                animator.Play ( "HideDescription" ) ;
            }
            else
            {
                animator.Play ( "ShowDescription" ) ;
            }

            if ( lastShopItem != null && lastShopItem != this )
            {
                lastShopItem.animator.Play ( "HideDescription" ) ;
                lastShopItem.isDescription = false ;
            }
			
            AudioManager . instance . PlaySound ( AudioClips . ShopButton ) ;

            isDescription = !isDescription ;

            lastShopItem = this ;
        } ) ;

        buyButton.onClick.AddListener(
			() => {
				
				AudioManager . instance . PlaySound ( AudioClips . ShopBuy ) ;
				
				// The price is charged as stored on the library item, with no level involved.
				if ( UserData . instance . money . TestCovers ( libItem . price ) )
				{
					UserData . instance . money . SubtractMoney ( libItem . price ) ;
					
					UserData . instance . buffs . AddCount ( libItem . id , 1 ) ;
					QuestManager . instance . ReportShopQuest ( ShopQuest . ShopActionType . buy , ShopQuest . ItemType . buff ) ;
                    // The count is read back from UserData after AddCount, so the label shows the
                    // stored total rather than a local increment.
                    count.text = UserData.instance.buffs.GetCount(libItem.id).ToString();
				}
				else
				{

                    WindowsDelegate . instance . ShowAlert (
                        LocaleManager.instance.GetItem("alertHasNoCurrencyTitle"), 
                        LocaleManager.instance.GetItem("alertHasNoCurrencyText"));
				}
			} ) ;
    }

	
	
    public void Init(BuffLibItem libItem)
    {
        this.libItem = libItem ;

        icon.sprite = Resources.Load<Sprite> ( "Icons/Buffs/" + libItem.id.ToString () );
		
        if(InternetHelper.Available())
        {
            StartCoroutine(LoadingIcon(libItem.GetPictureUrl()));
        }
		

        description.text = LocaleManager.instance.GetItem(libItem.description);
		
        name . text = LocaleManager . instance . GetItem ( libItem . title ) ;
		
        effectText.text = LocaleManager.instance.GetItem ( libItem.efficiency ) ;
			
        // Only price.count is shown; the icon beside it shows which currency applies.
        priceText.text = libItem.price.count.ToString();

        // Uses the first bank icon when the price has any amount in the first currency and the
        // second icon otherwise; a price of 50 in that currency gives icons[0].
        priceIcon . sprite = libItem.price . GetCount ( PriceLibrary . CURRENCY [ 0 ] ) > 0 ? BankManager . instance . icons [ 0 ] : BankManager . instance . icons [ 1 ] ;

        count . text = UserData . instance . buffs . GetCount ( libItem . id ) . ToString ();
    }

    private IEnumerator LoadingIcon(string url)
    {
        WWW www = new WWW ( url ) ;

        yield return www ;

        if ( www.error != null )
            yield break ;
		
        Sprite sprite = Sprite.Create ( www.texture , new Rect ( 0 , 0 , www.texture.width , www.texture.height ) , new Vector2 ( 0 , 0 ) ) ;
		
        icon.sprite = sprite ;
    }

}
