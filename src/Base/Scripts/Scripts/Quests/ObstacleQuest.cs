/*
 * Describes a quest for acting on obstacles, filtered by action, obstacle type, location and
 * obstacle id. The obstacle type and action names build the keys that ReportObstacleQuest looks
 * up.
 */
using UnityEngine;

[System.Serializable]
public class ObstacleQuest : QuestLibItem
{
    public enum ObstacleAction
    {
        destruction,
        horn,
        dodge,
        jump
    }

    public enum ObstacleType
    {
        /// <summary>
        /// FailQuest and ReportFailQuest also use this enum.
        /// </summary>
        any,
        destroyable,
        undestroyable,
        moving
    }

    [SerializeField]
    public ObstacleAction action;
    [SerializeField]
    public ObstacleType obstacleType;
    [SerializeField]
    public int locationID;
    [SerializeField]
    public int obstacleID;
    [SerializeField]
    public bool isSpecialEvent;
}
