/// <summary>
/// Holds progress for an ObstacleQuest, keeping a typed reference and bQuest.
/// </summary>
public class ObstacleQuestData : QuestData
{
	public ObstacleQuest quest;

	public ObstacleQuestData(QuestLibItem quest)
	{
		this.quest = quest as ObstacleQuest;
		bQuest = this.quest;
	}
}
