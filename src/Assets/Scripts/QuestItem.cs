/*
 * Fills one quest row from QuestData: the localized title, the quest icon, the target and current
 * counts, and a completion marker that replaces the target count once the quest is done.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System.Collections ;

public class QuestItem : MonoBehaviour {

	[ SerializeField ]
	private Image questImage ;

	[ SerializeField ]
	private Text questDescription ;
	
	[ SerializeField ]
	private Text needCount ;

	[ SerializeField ]
	private Text currentCount ;
    
	[ SerializeField ]
	private GameObject marker ;

    public void Init ( QuestData questData ) {
        questDescription.text = LocaleManager.instance.GetItem(questData.bQuest.title);
        if(InternetHelper.Available())
        {
            // The coroutine runs to its first yield here, so the type icon set on the next line
            // shows first, and a successful download replaces it later.
            StartCoroutine(LoadingIcon(questData.bQuest.pictureUrl));
        }
        
        questImage.sprite = QuestManager.instance.GetQuestIcon(questData.bQuest.GetType().ToString());

        // A quest value of 0 is shown as a target of 1.
        if(questData.bQuest.value == 0)
        {
            needCount.text = "1";
        }
        else
        {
            needCount.text = questData.bQuest.value.ToString();
        }
        currentCount.text = questData.value.ToString();

        marker.SetActive(questData.isCompleted);
        needCount.transform.parent.gameObject.SetActive(!questData.isCompleted);
	}

    private IEnumerator LoadingIcon(string url)
    {
        if(string.IsNullOrEmpty(url))
            yield break;

        // url is relative and gets Controls.staticUrl as its prefix; an empty url ends the
        // coroutine before this line.
        WWW www = new WWW ( Controls.instance.staticUrl + url ) ;

        yield return www ;

        if ( www.error != null )
            yield break ;

        Sprite sprite = Sprite.Create ( www.texture , new Rect ( 0 , 0 , www.texture.width , www.texture.height ) , new Vector2 ( 0 , 0 ) ) ;

        questImage.sprite = sprite ;
    }
}
