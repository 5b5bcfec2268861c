/*
 * Stores a player's progress on a quest library item, the progress value and a completion flag,
 * and builds the matching typed subclass for an item.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QuestData
{
    public QuestLibItem bQuest;
    public int value;
    public bool isCompleted;
    private static Dictionary<string, int> lo;

    public void ResetQuestProgress()
    {
        value = 0;
    }

    /// <summary>
    /// Dispatches on the exact runtime class name, so a subclass of a listed type, or any unlisted
    /// type, gets null. The nine listed names each map to their own data class.
    /// </summary>
    public static QuestData CreateQuestData(QuestLibItem quest)
    {
        string type = quest.GetType().ToString();

        switch (type)
        {
            case "DistanceQuest":
                return new DistanceQuestData(quest);
            case "AccumulateQuest":
                return new AccumulateQuestData(quest);
            case "LocationQuest":
                return new LocationQuestData(quest);
            case "CollectQuest":
                return new CollectQuestData(quest);
            case "FailQuest":
                return new FailQuestData(quest);
            case "ObstacleQuest":
                return new ObstacleQuestData(quest);
            case "ShopQuest":
                return new ShopQuestData(quest);
            case "RessurectQuest":
                return new RessurectQuestData(quest);
            case "FriendQuest":
                return new FriendQuestData(quest);
        }
        return null;
    }
}
