/*
 * Describes a quest reward as a currency and an amount.
 */
using UnityEngine;

[System.Serializable]
public class QuestDrop
{
    [SerializeField]
    public Currency currency;
    [SerializeField]
    public int count;

    /// <summary>
    /// The empty constructor lets serializers build it.
    /// </summary>
    public QuestDrop(Currency currency, int count) 
    {
        this.currency = currency;
        this.count = count;
    }

    public QuestDrop() {}
}
