/*
 * Drives one boost row in the shop. Init fills the texts, icon, level bar and next-level price
 * from a BoostLibItem and the player's current boost level. The buy button upgrades that level
 * when the player's money covers the price. Tapping the row itself toggles a description
 * animation, and the static lastShopItem closes the row opened before it. Init must run before the
 * buy button is used, because the listener reads libItem.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System.Collections ;
using System ;
using Garmerel ;

public class BoostShopItem : MonoBehaviour {

    [ SerializeField ]
    private Text name ;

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
    private Image fillBar ;

    [ SerializeField ]
    private Button buyButton ;
    
    [ SerializeField ]
    private Image completeIcon ;
    
   
    [ HideInInspector ]
    private Animator animator ;
    
  
    private bool isDescription ;

    private int price ;
	
    private BoostLibItem libItem ;
	
    /// <summary>
    /// Shared by every BoostShopItem: the row whose description was toggled last, so a tap on
    /// another row can hide it.
    /// </summary>
    private static BoostShopItem lastShopItem ;
	
    /// <summary>
    /// Bar fill for each boost level, indexed by levels 0 through 10; there are eleven entries, so
    /// level 10, where buying stops, maps to the last one.
    /// </summary>
    private float [ ] fillUnits = new float [ ] {
		
        0f , 0.09f , 0.19f , 0.295f , 0.396f , 0.497f , 0.593f , 0.693f , 0.802f , 0.898f , 1f
    } ;

	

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

            // Closes the other row's description and clears its flag, so its next tap plays
            // ShowDescription again.
            if ( lastShopItem != null && lastShopItem != this )
            {
                lastShopItem.animator.Play ( "HideDescription" ) ;
                lastShopItem.isDescription = false ;
            }
			
            AudioManager . instance . PlaySound ( AudioClips . ShopButton ) ;

            isDescription = !isDescription ;

            lastShopItem = this ;
        } ) ;

        buyButton.onClick.AddListener ( () => {
			
            AudioManager . instance . PlaySound ( AudioClips . ShopBuy ) ;
			
            Price p = new Price ( null );

            // The cost is the price of the next level (current level + 1) in the first currency;
            // at level 3 it is GetEfficiency(4).price.
            p.SetManual ( PriceLibrary . CURRENCY [ 0 ] , libItem . GetEfficiency ( UserData . instance . boosts . GetCurrentLevel ( libItem.id ) + 1 ) . price );

            if ( UserData . instance . money . TestCovers ( p ) )
            {
                UserData . instance . money . SubtractMoney ( p ) ;
				
                UserData . instance . boosts . Upgrade ( libItem . id ) ;
                QuestManager . instance . ReportShopQuest ( ShopQuest . ShopActionType . improve , ShopQuest . ItemType . boost ) ;

                // The level is read again after Upgrade, so the bar, effect text and price below
                // all reflect the new level.
                fillBar . fillAmount = fillUnits [ UserData . instance . boosts . GetCurrentLevel ( libItem.id ) ] ;

                // The effect text changes only while efficiencies has an entry at the current
                // level index; otherwise the old text stays.
                if ( libItem . efficiencies . Length > UserData . instance . boosts . GetCurrentLevel ( libItem.id ) )
                {
                    effectText.text = LocaleManager.instance.GetItem ( "boostEfficiencyDesc" ).Replace ( "{count}" , libItem.efficiencies [ UserData . instance . boosts . GetCurrentLevel ( libItem.id ) ] .efficiency.ToString());
				}

                // At level 10 the buy button gives way to the complete icon, so no price for level
                // 11 is looked up.
                if ( UserData.instance.boosts.GetCurrentLevel(libItem.id) == 10 )
                {
                    buyButton.gameObject.SetActive ( false );
                    completeIcon.gameObject.SetActive ( true );
                }
                else
                {
                    priceText.text = libItem.GetEfficiency(UserData.instance.boosts.GetCurrentLevel(libItem.id)+1).price.ToString();
                }
            }
            else
            {
                WindowsDelegate . instance . ShowAlert (
                    LocaleManager.instance.GetItem("alertHasNoCurrencyTitle"), 
                    LocaleManager.instance.GetItem("alertHasNoCurrencyText"));
            }
		} ) ;
	}

	

    public void Init ( BoostLibItem libItem )
    {
        this.libItem = libItem ;

        // The bundled icon shows at once; when the network is available, LoadingIcon replaces it
        // later if the download succeeds.
        icon.sprite = Resources.Load<Sprite> ( "Icons/Boosts/" + libItem.id.ToString ()) ;
		
        if(InternetHelper.Available())
        {
            StartCoroutine(LoadingIcon(libItem.GetPictureUrl()));
        }

        description.text = LocaleManager.instance.GetItem(libItem.description);
		
        name . text = LocaleManager . instance . GetItem ( libItem . title ) ;

        fillBar.fillAmount = fillUnits [ UserData.instance.boosts.GetCurrentLevel(libItem.id) ] ;

        if ( libItem.efficiencies.Length > UserData.instance.boosts.GetCurrentLevel(libItem.id) )
        {

            effectText.text = LocaleManager.instance.GetItem ( "boostEfficiencyDesc" ).Replace ( "{count}" , libItem.efficiencies [ UserData.instance.boosts.GetCurrentLevel(libItem.id) ].efficiency.ToString());
        }

        if ( UserData.instance.boosts.GetCurrentLevel(libItem.id) == 10 )
        {
            buyButton.gameObject.SetActive ( false );
            completeIcon.gameObject.SetActive(true);
        }
        else
        {
            priceText.text = libItem.GetEfficiency(UserData.instance.boosts.GetCurrentLevel(libItem.id)+1).price.ToString();

            priceIcon . sprite = BankManager . instance . icons [ 0 ] ;
        }
    }

    /// <summary>
    /// Downloads an image from url and sets it as the icon with a bottom-left pivot; on a WWW error
    /// the existing sprite is kept.
    /// </summary>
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
