/*
 * Describes a quest that completes on failing at an obstacle type.
 */
using UnityEngine;

[System.Serializable]
public class FailQuest : QuestLibItem
{
    [SerializeField]
    public ObstacleQuest.ObstacleType obstacleType;
}
