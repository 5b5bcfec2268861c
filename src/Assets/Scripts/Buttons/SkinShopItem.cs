/*
 * Drives one skin row in the shop. Init fills the texts from a SkinLibItem, stores its id and
 * starts an icon download. The buy button passes that id to UserData's SetSkin and reports a skin
 * buy quest. A tap on the row toggles a description animation, and the static lastShopItem closes
 * the SkinShopItem opened before it. This class neither tests nor subtracts money on buy; it only
 * sets the skin.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System.Collections ;
using Garmerel ;

public class SkinShopItem : MonoBehaviour {

    [ SerializeField ]
    private Text name ;

    [ SerializeField ]
    private Text effectText ;

    [ SerializeField ]
    private Text description ;

    [ SerializeField ]
    private Text priceText ;

    [ SerializeField ]
    private Image icon ;

    [ SerializeField ]
    private Button buyButton ;
	
	
    /// <summary>
    /// Set by Init and read by the buy listener, so a click before Init passes the default value 0.
    /// </summary>
    private int itemID ;

    [ HideInInspector ]
    private Animator animator ;
    
  
    private bool isDescription ;

    private int price ;
	
    private static SkinShopItem lastShopItem ;
	
	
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
				UserData.instance.skins.SetSkin(itemID);
				QuestManager.instance.ReportShopQuest(ShopQuest.ShopActionType.buy, ShopQuest.ItemType.skin);
				
				Debug.Log("SET SKIN: " + name.text);
				AudioManager . instance . PlaySound ( AudioClips . ShopBuy ) ;
				
				
			} ) ;
    }
	
    public void Init ( SkinLibItem libItem )
    {
		
        // The download starts without an InternetHelper check; on a WWW error the icon stays as it
        // was.
        StartCoroutine(LoadingIcon(libItem.GetPictureUrl()))   ;
		
        description . text = LocaleManager . instance . GetItem ( libItem . description ) ;
        name . text = LocaleManager . instance . GetItem ( libItem . title ) ;
        priceText . text = libItem . price.count.ToString ();
        // efficiency is shown as given, not passed through LocaleManager like the other texts.
        effectText.text = libItem.efficiency;
        itemID = libItem.id;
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
