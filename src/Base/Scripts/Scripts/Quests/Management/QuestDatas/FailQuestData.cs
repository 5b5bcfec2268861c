/// <summary>
/// Holds progress for a FailQuest, keeping a typed reference and bQuest.
/// </summary>
public class FailQuestData : QuestData
{
	public FailQuest quest;

	public FailQuestData(QuestLibItem quest)
	{
		this.quest = quest as FailQuest;
		bQuest = this.quest;
	}
}
