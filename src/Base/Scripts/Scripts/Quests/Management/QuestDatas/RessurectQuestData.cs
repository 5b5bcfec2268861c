/// <summary>
/// Holds progress for a RessurectQuest, keeping a typed reference and bQuest.
/// </summary>
public class RessurectQuestData : QuestData 
{
	public RessurectQuest quest;

	public RessurectQuestData(QuestLibItem quest)
	{
		this.quest = quest as RessurectQuest;
		bQuest = this.quest;
	}
}
