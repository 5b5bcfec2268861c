/*
 * Describes a resurrection quest with its own count field.
 */
using UnityEngine;

[System.Serializable]
public class RessurectQuest : QuestLibItem 
{
    [SerializeField]
    public int count;
}
