/*
 * Lists the current daily quests and, once every quest is complete, lets the player collect their
 * combined reward. Initialize runs from Awake. It builds one item per quest, sums the drop counts
 * into award, then swaps the visible controls if all quests are complete. Take adds that sum as
 * money, clears the quests and saves. Both buttons then show the result window and dismiss.
 */
using UnityEngine;
using UnityEngine.UI;
using Garmerel.UI;

public class QuestsWindow : Panel
{
	[SerializeField]
	private Button takeButton;

	[SerializeField]
	private Button okButton;

	[SerializeField]
	private Text awardText;

	[SerializeField]
	private GameObject allCompleteText;

	/// <summary>
	/// Sum of drop counts across the listed quests; for example, drops of 10 and 25 give 35.
	/// </summary>
	private int award;

	public override void Present(params object[] completion)
	{
		base.Present(completion);
	}

	protected override void Initialize()
	{
		base.Initialize();

		okButton.onClick.AddListener(delegate {
			WindowsDelegate.instance.ShowResult();
			Dismiss();
		});

		takeButton.onClick.AddListener(delegate {
			UserData.instance.money.AddCount(Currency.Moneys, award);
			QuestManager.instance.currentDailyQuests.Clear();
			UserData.instance.Save();
			WindowsDelegate.instance.ShowResult();
			Dismiss();
		});


		foreach (QuestData item in QuestManager.instance.currentDailyQuests) {
			var _itemObject = CreateItem();
			var _questItem = _itemObject.GetComponent<QuestItem>();
			_questItem.Init(item);
			award += item.bQuest.drop.count;
		}

		CheckAllComplete();
	}

	private void CreateItems()
	{
		foreach (QuestData item in QuestManager.instance.currentDailyQuests) {
			var _itemObject = CreateItem();
			var _questItem = _itemObject.GetComponent<QuestItem>();
			_questItem.Init(item);
			award += item.bQuest.drop.count;
		}
	}

	/// <summary>
	/// Returns at the first incomplete quest, so the default controls stay visible; an empty quest
	/// list counts as all complete.
	/// </summary>
	private void CheckAllComplete()
	{
		foreach (QuestData item in QuestManager.instance.currentDailyQuests) {
			if (!item.isCompleted)
				return;
		}

		allCompleteText.SetActive(true);
		awardText.gameObject.SetActive(false);
		takeButton.gameObject.SetActive(true);
		okButton.gameObject.SetActive(false);
	}

	public void DestroyPanel()
	{
		base.DestroyIt();
	}
}
