/*
 * Stores one quest definition as serialized by Unity: its target value, its selection weight, its
 * picture, its reward and the flags that narrow a distance quest.
 */
using UnityEngine;

[System.Serializable]
public class QuestLibItem : BaseLibItem 
{
    [SerializeField]
    public int value;
    [SerializeField]
    public int probability;
    [SerializeField]
    public string pictureUrl;
    [SerializeField]
    public bool isDailyQuest;
    [SerializeField]
    public QuestDrop drop;
    [SerializeField]
    public bool oneMileage;
    [SerializeField]
    public bool withoutFail;
    [SerializeField]
    public int boostID;
    [SerializeField]
    public bool cabbage;
    [SerializeField]
    public bool coins;

    /// <summary>
    /// Copies the base fields from another item. QuestDrop is a class, so both items then point to
    /// the same drop object. Fields declared in subclasses are not copied.
    /// </summary>
    public void Init(QuestLibItem quest)
    {
        this.id = quest.id;
        this.title = quest.title;
        this.value = quest.value;
        this.probability = quest.probability;
        this.pictureUrl = quest.pictureUrl;
        this.isDailyQuest = quest.isDailyQuest;
        this.drop = quest.drop;
        this.oneMileage = quest.oneMileage;
        this.withoutFail = quest.withoutFail;
        this.boostID = quest.boostID;
        this.cabbage = quest.cabbage;
        this.coins = quest.coins;
    }

}
