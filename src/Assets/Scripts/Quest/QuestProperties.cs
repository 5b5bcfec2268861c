/*
 * Plain data holder for quest settings: a count, an event count, several flags, a boost id and
 * enum picks of action, obstacle type and collectible item. It holds no logic.
 */
using UnityEngine;

using Newtonsoft.Json.Linq;

public class QuestProperties
{
	public enum ActionType
	{
		Destroy,
		Dodge,
		Kick,
		Jump
	}

    public enum CollectType
    {
        Boost,
        Coin,
		Cabbage
    }

	public enum QuestObstacleType{
		Any,
		Destructable,
		Undestuctable,
		Moving
	}

	public int count;
	public bool isOneMileage;
    public bool coins;
	public bool withoutFail;
    public int boostID;
    public bool cabbage;
    public int eventCount;
	public ActionType action;
	public QuestObstacleType obstacleType;
    public CollectType item;
    public bool isSpecialEvent;
	public bool accumulate;

}
