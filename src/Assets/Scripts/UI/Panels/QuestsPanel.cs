/*
 * Shows the current daily quests with their total reward. The user can pay to replace the quests,
 * or collect the reward once every quest is done. Initialize builds the quest items, which sets
 * the shared award and allComplete fields, then registers both button handlers and calls CheckView
 * to toggle the widgets from those fields. questItems keeps the created objects so a paid change
 * can destroy them before rebuilding. ShowAllComplete hides the reward and both buttons once the
 * reward is taken or when no quests remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestsPanel : Garmerel.UI.Panel {
	[SerializeField] private Button changeButton;
	[SerializeField] private Text awardCount, 
								  changePrice;

	[SerializeField] private Button takeButton;
	[SerializeField] private Text allCompleteText, 
								  awardText,
								  wantNewQuests;

	private int award;	
	bool allComplete = true;
	List<GameObject> questItems = new List<GameObject> ();

	public QuestsPanel()
	{

	}
	protected override void Initialize ()
	{
		base.Initialize ();
		CreateItems ();
		if (QuestManager.instance.currentDailyQuests.Count > 0) {
			// The price is indexed by quest count minus one, so three quests read
			// questChangePrices[2]. The guard skips the lookup when there are no quests.
			changePrice.text = Controls.instance.questChangePrices [QuestManager.instance.currentDailyQuests.Count - 1].ToString();
		}
		changeButton.onClick.AddListener (() => {
			// The price is read again at click time, so it follows the quest count at that moment.
			int requestPrice = Controls.instance.questChangePrices [QuestManager.instance.currentDailyQuests.Count - 1];
			// SubtractMoney's result picks the path: when it returns false, the quests stay and a
			// no-currency alert is shown.
			if (UserData.instance.money.SubtractMoney (Currency.Moneys, requestPrice)) {
				changePrice.text = requestPrice.ToString();
				//Clear old quests
				for (int i = 0; i < questItems.Count; i++) {
					Destroy (questItems [i]);
				}
				questItems.Clear ();
				//Get new quests
				QuestManager.instance.ChangeQuests ();
				//Create new items
				CreateItems ();
				CheckView ();
			} else {
				WindowsDelegate.instance.ShowAlert( LocaleManager.instance.GetItem("alertHasNoCurrencyTitle"), LocaleManager.instance.GetItem("alertHasNoCurrencyText"));
			}
		});

		takeButton.onClick.AddListener (()=> { 
			// award holds the sum from the most recent CreateItems call.
			UserData.instance.money.AddCount(Currency.Moneys, award);
			ShowAllComplete ();
			// Clearing the list leaves zero quests, which is the state that makes Initialize call
			// ShowAllComplete on a later open.
			QuestManager.instance.currentDailyQuests.Clear();
			UserData.instance.Save();
		});


		CheckView ();

		if (QuestManager.instance.currentDailyQuests.Count == 0) {
			ShowAllComplete ();
		}
	}

	void CreateItems ()
	{
		// award and allComplete are reset so a rebuild after a change does not add to old totals.
		// With no quests, allComplete stays true and award stays 0.
		award = 0;
		allComplete = true;
		foreach( var item in QuestManager.instance.currentDailyQuests )
		{
			var questItem = CreateItem().GetComponent<QuestItem>();
			questItems.Add (questItem.gameObject);
			questItem.Init ( item );
			// Drops of 50, 30 and 20 give an award of 100.
			award += item.bQuest.drop.count;
			if (!item.isCompleted) {
				allComplete = false;
			}
		}
	}

	public override void Present (params object[] completion)
	{
		base.Present (completion);
	}

	void CheckView ()
	{
		awardCount.text = award.ToString();
		awardText.gameObject.SetActive( !allComplete );
		allCompleteText.gameObject.SetActive ( allComplete );
		wantNewQuests.gameObject.SetActive ( !allComplete );
		changeButton.gameObject.SetActive ( !allComplete );
		takeButton.gameObject.SetActive ( allComplete );
	}
	
	void ShowAllComplete ()
	{
		awardCount.gameObject.SetActive( false );
		awardText.gameObject.SetActive( false );
		allCompleteText.gameObject.SetActive ( true );
		awardCount.transform.parent.gameObject.SetActive (false);
		wantNewQuests.gameObject.SetActive ( false );
		// Moves the text to its anchor point while the reward widgets around it are hidden.
		allCompleteText.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		takeButton.gameObject.SetActive ( false );
		changeButton.gameObject.SetActive ( false );
	}
	
	public void DestroyPanel()
	{
		DestroyIt();	
	}

}
