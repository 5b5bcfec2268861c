/*
 * Gathers quest entries of nine kinds, each kept in its own serialized list, into one id index. It
 * hands out a quest by id, or a random quest filtered by its daily flag. Init must run before
 * either lookup, since both read the shared dictionary.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class QuestLibrary : BaseLibrary
{
    public static QuestLibrary instance;

	[UnityEngine.SerializeField]
    public List<DistanceQuest> distanceQuests = new List<DistanceQuest>();
	[UnityEngine.SerializeField]
    public List<LocationQuest> locationQuests = new List<LocationQuest>();
	[UnityEngine.SerializeField]
    public List<CollectQuest> collectQuests = new List<CollectQuest>();
	[UnityEngine.SerializeField]
    public List<ObstacleQuest> obstacleQuests = new List<ObstacleQuest>();
	[UnityEngine.SerializeField]
    public List<FailQuest> failQuests = new List<FailQuest>();
	[UnityEngine.SerializeField]
    public List<ShopQuest> shopQuests = new List<ShopQuest>();
	[UnityEngine.SerializeField]
	public List<RessurectQuest> ressurectQuests = new List<RessurectQuest>();
	[UnityEngine.SerializeField]
	public List<AccumulateQuest> accumulateQuests = new List<AccumulateQuest>();
	[UnityEngine.SerializeField]
	public List<FriendQuest> friendQuests = new List<FriendQuest>();

    public override void Init ()
    {
        // All nine lists share one dictionary, so ids must be unique across every quest kind;
        // Dictionary.Add throws on a repeat.
        Init(distanceQuests);
        Init(locationQuests);
        Init(collectQuests);
        Init(obstacleQuests);
        Init(failQuests);
        Init(shopQuests);
        Init(ressurectQuests);
        Init(accumulateQuests);
        Init(friendQuests);

        instance = this;
    }

    public QuestLibItem GetItem(int id)
    {
        return (QuestLibItem)GetBaseItem(id);
    }

    public QuestLibItem GetRandomItem(bool needDaily)
    {
        List<QuestLibItem> tmpListQuests = new List<QuestLibItem>();

        foreach(var item in itemsDict.Values) {
            if( (item as QuestLibItem).isDailyQuest == needDaily ) {
                tmpListQuests.Add( item as QuestLibItem );
            }
        }

        // Random.Range with int arguments excludes the upper bound, so each matching quest is
        // equally likely. With no match the list is empty, and indexing it throws.
        return tmpListQuests[UnityEngine.Random.Range(0, tmpListQuests.Count)];
    }
}
