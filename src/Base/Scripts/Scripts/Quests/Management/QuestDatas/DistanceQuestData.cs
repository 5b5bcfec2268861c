/// <summary>
/// Holds progress for a DistanceQuest, keeping a typed reference and bQuest.
/// </summary>
public class DistanceQuestData : QuestData
{
	public DistanceQuest quest;

	public DistanceQuestData(QuestLibItem quest)
	{
        
		this.quest = quest as DistanceQuest;
		bQuest = this.quest;
	}
}
