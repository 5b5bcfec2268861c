/*
 * Describes a quest for accumulating or spending an amount, chosen by the flag.
 */
using UnityEngine;

[System.Serializable]
public class AccumulateQuest : QuestLibItem 
{
    [SerializeField]
    public bool accumulate;
    [SerializeField]
    public int count;
}
