/*
 * Describes a friend quest: invite, reach the top, or overtake.
 */
using UnityEngine;

[System.Serializable]
public class FriendQuest : QuestLibItem 
{
    public enum FriendAction
    {
        invite,
        toTop,
        overtake
    }

    [SerializeField]
    public FriendAction action;
}
