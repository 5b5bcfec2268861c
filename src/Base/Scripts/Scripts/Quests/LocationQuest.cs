/*
 * Describes a quest that completes when a given location is reported.
 */
using UnityEngine;

[System.Serializable]
public class LocationQuest : QuestLibItem
{
    [SerializeField]
    public int locationID;
}
