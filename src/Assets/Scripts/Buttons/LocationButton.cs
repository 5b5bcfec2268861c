/*
 * Drives one location tile on the map. SetLevelID must be called before Start. Start wires the
 * click to LoadLevel and, for a nonzero id, runs CheckUnlock to set the title, lock state, record
 * and click callback. It then runs CheckCacheStatus, which picks a preview and switches the click
 * to PreloadLevel when the location's asset bundle is not cached. PreloadLevel downloads the
 * level's objects one at a time, with DownloadBundle chaining each next request and updating a
 * percentage, and it opens the location once all of them arrive.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System ;
using System.Collections.Generic ;
using Garmerel.Utils ;
using Garmerel ;

public class LocationButton : MonoBehaviour
{
    [ SerializeField ]
    private GameObject countObject ;

	
    [ SerializeField ]
    private Text countToPass ;
	
    [ SerializeField ]
    private Text levelName ;
	
    [ SerializeField ]
    private Text description ;
	
    [ SerializeField ]
    private Image image ;

    [ SerializeField ]
    private Image tint ;
	
    [ SerializeField ]
    private Image lockIcon ;
	
    [ SerializeField ]
    private GameObject bundlePanel ;
	
    [ SerializeField ]
    private Text bundleText;

    [ SerializeField ]
    private Sprite [ ] bunldeIcoStatus;
	



    private Button button ;
	
    /// <summary>
    /// Names still to download from the bundle; the entry at the head is always the one currently
    /// in flight.
    /// </summary>
    private List < String > objList = new List < String > ();
	
    private int levelID ;
	
    private  Action callback ;
	
    private string bundleUrl ;
	
    private uint crc;
	
    private bool isCacheLoaded;
	
    private float percent ;
	
    private float currentProgress;

	
    private void Awake ()
    {
        button = GetComponent < Button > () ;
    }
	
    void Start ()
    {
        button.onClick.AddListener ( LoadLevel ) ;

        // Id 0 skips both checks. CheckCacheStatus runs second, so its DisableCount(true) for an
        // uncached bundle overrides the count visibility that SetLocked chose.
        if ( levelID != 0 )
        {
            CheckUnlock ();
            CheckCacheStatus ();
        }
    }

    public void CheckCacheStatus()
    {
        LocationLibItem lib = LocationLibrary.instance.GetItem(levelID);

        // Bundles are used only for locations below underConstructionLocation; the others fall
        // through to the Paris or lock previews.
        if ( !string.IsNullOrEmpty ( lib.bundle.url ) && levelID < Controls.instance.underConstructionLocation )
        {
            crc = Convert.ToUInt32 ( lib . bundle.crc ) ;
			
            bundleUrl = string.Format ( "{0}{1}" , Controls . instance . staticUrl , lib . bundle.url);
			
            // When the bundle is not cached, the click handler is replaced and LoadLevel is
            // dropped, so the first tap downloads instead of opening the location.
            if ( !DLCManager.isCached ( bundleUrl , 0 ) )
            {
                SetImage ( Resources.Load<Sprite>("Previews/preview_download"));
				
                bundleText . text = LocaleManager . instance . GetItem ( "locationButtonDownload" ) ;
				
                bundlePanel.gameObject.SetActive ( true ) ;
				
                button.onClick.RemoveAllListeners ();
				
                button.onClick.AddListener ( PreloadLevel ) ;
				
                DisableCount ( true ) ;
            }
            else
            {
                // When the bundle is cached, the preview texture is read from it under the name
                // preview_ plus the id and shown with a centred pivot once it arrives.
                StartCoroutine ( DLCManager . DownloadAssetBundle ( bundleUrl , 0 , crc , "preview_" + levelID , ( obj ) =>{
					
                    Texture2D tex = obj as Texture2D ;
					
                    if ( tex != null )
                        SetImage ( Sprite.Create ( tex , new Rect ( 0 , 0 , tex.width , tex.height ) , new Vector2 ( 0.5f , 0.5f ) ) ) ;
					
                } ) ) ;
                
                bundlePanel.gameObject.SetActive ( false ) ;
				
                Debug.Log("Load level from cache");
            }
        }
        else if ( levelID == (int)Levels.Paris )
        {
            SetImage ( Resources.Load<Sprite> ("Previews/preview_1" ) ) ;
        }
        else
        {
            SetImage ( Resources.Load<Sprite> ( "Previews/preview_lock") ) ;
        }
    }


    public void CheckUnlock()
    {
        int playerRecord = UserData.instance.locations.GetRecord(levelID);

        LocationLibItem lib = LocationLibrary.instance.GetItem(levelID);
		
        int countInLocation = UserData.instance.locations.GetRecord(lib.unlockData.locationId);
		
        SetName ( LocaleManager . instance . GetItem ( lib . title ) ) ;
		
        description.gameObject.SetActive(false);
		
        // The location is unlocked when it is below underConstructionLocation and it is either
        // already marked unlocked or the record in the prerequisite location reaches
        // unlockData.count; with a count of 50, a record of 50 unlocks it.
        if((levelID < Controls.instance.underConstructionLocation) && (UserData.instance.locations.CheckUnlock(levelID) || (countInLocation >= lib.unlockData.count)))
        {
            SetLocked ( false ) ;
			
            SetPassCount ( playerRecord ) ;

            SetCallback(() => { WindowsDelegate.instance.ShowLocationInfo(levelID, new int[] { (int)Buffs.Coin, (int)Buffs.Gold_Horseshoe, (int)Buffs.Heart, (int)Buffs.Pepper }); }) ;
        }
        else
        {
            SetLocked ( true ) ;
			
            if ( levelID < Controls . instance . underConstructionLocation )
            {
                SetCallback ( ()=>{
					
                    WindowsDelegate . instance . ShowLocationLockInfo ( levelID , null ) ;
                } ) ;
            }
            else
            {
                // Only under-construction locations show the description text.
                description . gameObject . SetActive ( true ) ;
				
                SetCallback ( ()=>{

                    WindowsDelegate . instance . ShowAlert (
                        LocaleManager.instance.GetItem("alertLocationUnderConstructionTitle"), 
                        LocaleManager.instance.GetItem("alertLocationUnderConstructionText"));
				
                } ) ;
            }
			
        }
    }

    

    private void PreloadLevel()
    {
        if(!isCacheLoaded)
        {
            bundleText . text = "0%" ;
            // The list and progress are reset on each run, so a retry after a failed download
            // starts again from the full list.
            objList . Clear ( ) ;
            currentProgress = 0f ;
			
            Dictionary < int , string > cell = Garmerel . Constants . CELL . FindKV ( levelID ) ;

            foreach ( KeyValuePair < int , string > kv in cell )
            {
                //removing closure prefabs
				
                if ( kv.Value[kv.Value.Length - 1] != '_' )
                {
                    objList.Add(kv.Value);
                }
            }
			
            // Each object is an equal share of 100; with 3 objects each adds 33.33, so the label
            // reads 33%, 66%, then 99%, and the level opens.
            percent = 100f / objList . Count ;
			
            Debug . Log ( "Start load from " + bundleUrl ) ;
            // The button stays disabled until the chain ends, either in success or in a failed
            // download.
            button . interactable = false ;
            StartCoroutine ( DLCManager . DownloadAssetBundle ( bundleUrl , 0 , crc , objList [ 0 ] , DownloadBundle ) ) ;
        }
        else
        {
            LoadLevel () ;
        }
    }

    private void LoadLevel ()
    {
        AudioManager . instance . PlaySound ( AudioClips . OpenLocation ) ;
		
        if ( callback != null )
        {
            callback () ;
        }
    }

    public void SetCallback ( Action callback )
    {
        this . callback = callback ;
    }
    
	
    public void SetLevelID(int id)
    {
        this.levelID = id;
    }

    public void SetImage (Sprite sp)
    {
        image.sprite = sp;
    }

    public void SetName(string name)
    {
        levelName.text = name;
    }

    public void SetPassCount(int count)
    {
        countToPass.text = count.ToString();
    }

    public int GetPassCount()
    {
        // Parses the label back into a number, so it relies on SetPassCount having written one.
        return int.Parse ( countToPass.text ) ;
    }

    public string GetName()
    {
        return levelName.text;
    }

    public void DisableCount(bool needDisable)
    {
        countObject.SetActive ( !needDisable ) ;
    }

    public void SetLocked(bool needLock)
    {
        // Locking also hides the count, and unlocking shows it.
        tint.gameObject.SetActive(needLock);
        lockIcon.gameObject.SetActive(needLock);
        DisableCount(needLock);
    }

    /// <summary>
    /// Called back for each bundle download. A null object stops the chain, re-enables the button
    /// and shows an alert, leaving isCacheLoaded false so the next tap retries.
    /// </summary>
    private void DownloadBundle(UnityEngine.Object obj)
    {
        if ( obj != null )
        {
            objList . RemoveAt ( 0 );
            currentProgress += percent;
            bundleText.text = string.Format("{0}%", ((int) currentProgress).ToString());
            if(objList.Count > 0 )
            {
                Debug.Log("Load " + objList[0] );
                StartCoroutine ( DLCManager . DownloadAssetBundle ( bundleUrl , 0 , crc , objList [ 0 ] , DownloadBundle ) ) ;
            }
            else
            {
                button.interactable = true;
                // Once this is set, PreloadLevel skips downloading and goes straight to LoadLevel.
                isCacheLoaded = true;
                LoadLevel();
            }
        }
        else
        {
            button . interactable = true ;
			
            WindowsDelegate . instance . ShowAlert (
                LocaleManager.instance.GetItem("alertLoadBundleErrorTitle"),
                LocaleManager.instance.GetItem("alertLoadBundleErrorText"));
            
            Debug . LogError ( "Downloaded obj is null. " + objList [ 0 ] ) ;
        }
    }

	
}
