/// <summary>
/// Holds progress for a FriendQuest, keeping a typed reference and bQuest.
/// </summary>
public class FriendQuestData : QuestData
{
	public FriendQuest quest;

	public FriendQuestData(QuestLibItem quest)
	{
		this.quest = quest as FriendQuest;
		bQuest = this.quest;
	}
}
