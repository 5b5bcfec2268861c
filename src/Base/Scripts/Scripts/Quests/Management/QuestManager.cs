/*
 * Keeps the player's daily quests, up to three, plus one level quest, and turns game events into
 * quest progress. Report methods look up the quests of their type. The level quest usually takes
 * its value straight from the report, while daily quests usually add to a stored total. Both then
 * go through CompleteQuest, which pays the reward once. Daily quests are saved as JSON and rebuilt
 * from the quest library on load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several managers wake, the last one is kept.
    /// </summary>
    public static QuestManager instance;

    public Sprite levelQuestIcon;

    public List<QuestData> currentDailyQuests = new List<QuestData>();
    /// <summary>
    /// Starts as a plain QuestData, so each typed level lookup returns null until
    /// GenerateNewLevelQuest runs.
    /// </summary>
    public QuestData currentLevelQuest = new QuestData();
    public List<QuestIcon> icons = new List<QuestIcon>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Linear search by type string; it logs and returns null when no icon matches.
    /// </summary>
    public Sprite GetQuestIcon(string questType)
    {
        foreach (QuestIcon icon in icons)
        {
            if (icon.questType == questType)
            {
                return icon.sprite;
            }
        }
        Debug.Log("Icon with quest type <" + questType + "> not exist.");
        return null;
    }

    #region Quest Methods

    /// <summary>
    /// Adds at most one quest per new day of the year. Example: two quests and a changed day gives
    /// three. With three quests nothing is read or saved, so lastEnterDay stays at the last day
    /// that could add one.
    /// </summary>
    public void CheckNewQuestForDay()
    {
        if (currentDailyQuests.Count < 3)
        {
            int currentDayOfYear = DateTime.Now.DayOfYear;

            if (currentDayOfYear != UserData.instance.lastEnterDay)
            {
                GenerateNewDailyQuest();
            }

            UserData.instance.lastEnterDay = currentDayOfYear;
            UserData.instance.Save();
        }
    }

    /// <summary>
    /// The count check keeps the list at three even when called directly.
    /// </summary>
    private void GenerateNewDailyQuest()
    {
        if (currentDailyQuests.Count < 3)
        {
            currentDailyQuests.Add(QuestData.CreateQuestData(QuestLibrary.instance.GetRandomItem(true)));
        }
    }

    public void GenerateNewLevelQuest()
    {
        QuestLibItem quest = QuestLibrary.instance.GetRandomItem(false);
        currentLevelQuest = QuestData.CreateQuestData(quest);
    }

    /// <summary>
    /// Replaces every daily quest with a new random one and keeps the count: two old quests give
    /// two new ones.
    /// </summary>
    public void ChangeQuests()
    {
        int iteration = currentDailyQuests.Count;
        currentDailyQuests.Clear();

        for (int i = 0; i < iteration; i++)
        {
            GenerateNewDailyQuest();
        }
    }
	
    public void ResetLevelQuestIcon()
    {
        levelQuestIcon = null;
    }

    /// <summary>
    /// Writes only the daily quests. The target "value" is written, but LoadFromSave does not read
    /// it back.
    /// </summary>
    public JArray QuestsToJson()
    {
        JArray array = new JArray();

        foreach (QuestData quest in currentDailyQuests)
        {
            JObject obj = new JObject();
            obj.Add("id", quest.bQuest.id);
            obj.Add("progressValue", quest.value);
            obj.Add("value",quest.bQuest.value);
            obj.Add("isCompleted", quest.isCompleted);
            array.Add(obj);
        }

        return array;
    }

    /// <summary>
    /// Rebuilds each quest from the library by id, so the target comes from the current library
    /// item. The saved progress and flag are put back, and the whole list is replaced.
    /// </summary>
    public void LoadFromSave(JToken data)
    {
        List<QuestData> quests = new List<QuestData>();

        foreach (JToken quest in data)
        {
            QuestLibItem item = QuestLibrary.instance.GetItem((int)quest["id"]);
            QuestData questData = QuestData.CreateQuestData(item);
            questData.value = (int)quest["progressValue"];
            questData.isCompleted = (bool)quest["isCompleted"];
            quests.Add(questData);
        }
        currentDailyQuests = quests;
    }
    #endregion
    #region Reports

    /// <summary>
    /// The key joins type, action and id: destroyable, destruction and 3 give
    /// "destroyabledestruction3".
    /// </summary>
    public void ReportObstacleQuest(Dictionary<string, int> actionCounts)
    {
        string key = string.Empty;
        var obstacleQuest = GetLevelQuest<ObstacleQuestData>();
        if (obstacleQuest != null)
        {
            key = obstacleQuest.quest.obstacleType.ToString() + obstacleQuest.quest.action.ToString() + obstacleQuest.quest.obstacleID;
        }

        if (actionCounts.ContainsKey(key))
        {
            // The level quest takes the reported count, while each matching daily quest gains only
            // one per report.
            obstacleQuest.value = actionCounts[key];

            if (obstacleQuest.value >= obstacleQuest.quest.value)
            {
                CompleteQuest(currentLevelQuest);
            }
        }

        List<ObstacleQuestData> quests = GetQuests<ObstacleQuestData>();

        foreach (ObstacleQuestData quest in quests)
        {
            key = quest.quest.obstacleType.ToString() + quest.quest.action.ToString() + quest.quest.obstacleID;

            if (actionCounts.ContainsKey(key))
            {
                quest.value++;

                if (quest.value >= quest.quest.value)
                {
                    CompleteQuest(quest);
                }
            }
        }
    }

    /// <summary>
    /// The level quest uses the first rule that applies: withoutFail, then a boost id, then no
    /// cabbage, then no coins, else the full distance.
    /// </summary>
    public void ReportDistanceQuest(DistanceInfo distanceInfo)
    {
        List<DistanceQuestData> quests = GetQuests<DistanceQuestData>();
        var distanceQuest = GetLevelQuest<DistanceQuestData>();

        if (distanceQuest != null && !distanceQuest.isCompleted)
        {
            if (distanceQuest.quest.withoutFail)
            {
                currentLevelQuest.value = distanceInfo.withoutObstacleDistance;
            }
            else if (distanceQuest.quest.boostID != 0)
            {
                if (distanceInfo.boostsDistance.ContainsKey(distanceQuest.quest.boostID))
                {
                    // When the boost has no entry, the level value keeps its previous number.
                    currentLevelQuest.value = distanceInfo.boostsDistance[distanceQuest.quest.boostID];
                }
            }
            else if (!distanceQuest.quest.cabbage)
            {
                currentLevelQuest.value = distanceInfo.withoutCabbageDistance;
            }
            else if (!distanceQuest.quest.coins)
            {
                currentLevelQuest.value = distanceInfo.withoutCoinsDistance;
            }
            else
            {
                currentLevelQuest.value = distanceInfo.distance;
            }

            if (currentLevelQuest.value >= distanceQuest.quest.value)
            {
                CompleteQuest(currentLevelQuest);
            }
        }

        // Daily quests gain 5 per report, whatever the distance; boost quests gain it only when
        // their boost has an entry.
        foreach (DistanceQuestData quest in quests)
        {
            if(quest.quest.boostID != 0)
            {
                if(distanceInfo.boostsDistance.ContainsKey(quest.quest.boostID))
                {
                    quest.value += 5;
                }
            }
            else
            {
                quest.value += 5;
            }
            if (quest.value >= quest.quest.value)
            {
                CompleteQuest(quest);
            }
        }
    }

    /// <summary>
    /// Any matching action and item completes the quest at once.
    /// </summary>
    public void ReportShopQuest(ShopQuest.ShopActionType action, ShopQuest.ItemType item)
    {
        List<ShopQuestData> quests = GetQuests<ShopQuestData>();

        foreach (ShopQuestData quest in quests)
        {
            if (quest.quest.action == action && quest.quest.item == item)
            {
                CompleteQuest(quest);
            }
        }
    }

    /// <summary>
    /// Only quests whose accumulate flag matches gain the count; the others are skipped before the
    /// check.
    /// </summary>
    public void ReportAccumulateQuest(bool isAccumulate, int count)
    {
        List<AccumulateQuestData> quests = GetQuests<AccumulateQuestData>();

        foreach (AccumulateQuestData quest in quests)
        {
            if (quest.quest.accumulate == isAccumulate)
            {
                quest.value += count;
            }
            else
            {
                continue;
            }

            if (quest.quest.accumulate == isAccumulate && quest.value >= quest.quest.value)
            {
                CompleteQuest(quest);
            }
        }
    }

    public void ReportRessurectQuest(int count)
    {
        List<RessurectQuestData> quests = GetQuests<RessurectQuestData>();
        var levelQuest = GetLevelQuest<RessurectQuestData>();

        // The level quest keeps no progress: a single report must reach its value.
        if (levelQuest != null && count >= levelQuest.quest.value)
        {
            CompleteQuest(currentLevelQuest);
        }

        foreach (RessurectQuestData quest in quests)
        {
            quest.value += count;

            if (quest.value >= quest.quest.value)
            {
                CompleteQuest(quest);
            }
        }
    }

    /// <summary>
    /// The key is the item name, with the boost id added for boosts, for example "coins" or
    /// "boost2".
    /// </summary>
    public void ReportCollectQuest(Dictionary<string, int> collectCounts)
    {
        List<CollectQuestData> quests = GetQuests<CollectQuestData>();
        var levelQuest = GetLevelQuest<CollectQuestData>();

        string key = string.Empty;
        if (levelQuest != null)
        {
            key += levelQuest.quest.item.ToString();
            if (levelQuest.quest.item == CollectQuest.CollectItem.boost)
            {
                key += levelQuest.quest.boostID.ToString();
            }

            if (collectCounts.ContainsKey(key))
            {
                levelQuest.value = collectCounts[key];

                if (levelQuest.value >= levelQuest.quest.value)
                {
                    CompleteQuest(currentLevelQuest);
                }
            }
        }

        foreach (CollectQuestData quest in quests)
        {
            string questKey = quest.quest.item.ToString();
            if (quest.quest.item == CollectQuest.CollectItem.boost)
            {
                questKey += quest.quest.boostID.ToString();
            }
            if (collectCounts.ContainsKey(questKey))
            {
                quest.value++;
            }

            // This check runs even without new progress, so a total that already reached the
            // target is completed again, with no second reward.
            if (quest.value >= quest.quest.value)
            {
                CompleteQuest(quest);
            }
        }
    }

    /// <summary>
    /// A matching obstacle type completes the quest at once; no count is kept.
    /// </summary>
    public void ReportFailQuest(ObstacleQuest.ObstacleType obstacleType)
    {
        List<FailQuestData> quests = GetQuests<FailQuestData>();
        var failQuest = GetLevelQuest<FailQuestData>();

        if (failQuest != null && failQuest.quest.obstacleType == obstacleType)
        {
            CompleteQuest(currentLevelQuest);
        }

        foreach (FailQuestData quest in quests)
        {
            if (quest.quest.obstacleType == obstacleType)
            {
                CompleteQuest(quest);
            }
        }
    }

    public void ReportFriendQuest(FriendQuest.FriendAction action)
    {
        List<FriendQuestData> quests = GetQuests<FriendQuestData>();

        foreach (FriendQuestData quest in quests)
        {
            if (quest.quest.action == action)
            {
                CompleteQuest(quest);
            }
        }
    }
    /// <summary>
    /// Returns the level quest as T when it is one, otherwise default(T), which is null for these
    /// classes.
    /// </summary>
    private T GetLevelQuest<T>()
    {
        T data = default(T);	
        if (currentLevelQuest is T) {
			data = (T)Convert.ChangeType (currentLevelQuest, typeof(T));
        }
        return data;
    }	

    public void ReportLocationQuest(int locationID)
    {
        List<LocationQuestData> quests = GetQuests<LocationQuestData>();

        foreach (LocationQuestData quest in quests)
        {
            if (quest.quest.locationID == locationID)
            {
                CompleteQuest(quest);
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns the same objects held in the daily list, so changing their value updates that list.
    /// </summary>
    private List<T> GetQuests<T>()
    {
        List<T> data = new List<T>();

        foreach (QuestData quest in currentDailyQuests)
        {
			if (quest is T)
            {
				data.Add((T)Convert.ChangeType(quest, typeof(T)));
            }
        }

        return data;
    }

    /// <summary>
    /// The reward and bubble come only once, for items whose isDailyQuest flag is false; items with
    /// the flag set are only marked completed.
    /// </summary>
    private void CompleteQuest(QuestData questData)
    {
        if (!questData.bQuest.isDailyQuest)
        {
            if (!questData.isCompleted)
            {
                WindowsDelegate.instance.ShowQuestBubble();
                UserData.instance.money.AddCount(questData.bQuest.drop.currency, questData.bQuest.drop.count);
            }
        }
        questData.isCompleted = true;
    }
}
