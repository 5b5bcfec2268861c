/// <summary>
/// Holds progress for a CollectQuest, keeping a typed reference and bQuest.
/// </summary>
public class CollectQuestData : QuestData
{
	public CollectQuest quest;

	public CollectQuestData(QuestLibItem quest)
	{
		this.quest = quest as CollectQuest;
		bQuest = this.quest;
	}
}
