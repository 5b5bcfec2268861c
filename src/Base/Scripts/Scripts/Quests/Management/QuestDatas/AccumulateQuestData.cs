/// <summary>
/// Holds progress for an AccumulateQuest; the typed field is null when the item is another type.
/// </summary>
public class AccumulateQuestData : QuestData 
{
	public AccumulateQuest quest;

	public AccumulateQuestData(QuestLibItem quest)
	{
		this.quest = quest as AccumulateQuest;
		bQuest = this.quest;
	}
}
