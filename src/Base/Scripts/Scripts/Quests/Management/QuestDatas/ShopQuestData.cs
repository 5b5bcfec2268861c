/// <summary>
/// Holds progress for a ShopQuest, keeping a typed reference and bQuest.
/// </summary>
public class ShopQuestData : QuestData
{
	public ShopQuest quest;

	public ShopQuestData(QuestLibItem quest)
	{
		this.quest = quest as ShopQuest;
		bQuest = this.quest;
	}
}
