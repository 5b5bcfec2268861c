/*
 * Describes a quest for collecting coins, cabbage or a boost.
 */
using UnityEngine;

[System.Serializable]
public class CollectQuest : QuestLibItem 
{
    public enum CollectItem
    {
        coins,
        cabbage,
        boost
    }

    [SerializeField]
    public CollectItem item;
}
