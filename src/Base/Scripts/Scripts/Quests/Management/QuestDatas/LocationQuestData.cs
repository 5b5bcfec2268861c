/// <summary>
/// Holds progress for a LocationQuest, keeping a typed reference and bQuest.
/// </summary>
public class LocationQuestData : QuestData 
{
	public LocationQuest quest;

	public LocationQuestData(QuestLibItem quest)
	{
		this.quest = quest as LocationQuest;
		bQuest = this.quest;
	}
}
