/*
 * Describes a distance quest with an optional special-event flag.
 */
using UnityEngine;

[System.Serializable]
public class DistanceQuest : QuestLibItem
{
    [SerializeField]
    public bool isSpecialEvent;
}
