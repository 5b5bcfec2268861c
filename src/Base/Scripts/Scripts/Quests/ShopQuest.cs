/*
 * Describes a shop quest: buying or improving a kind of item. ReportShopQuest completes it when
 * both fields match.
 */
using UnityEngine;

[System.Serializable]
public class ShopQuest : QuestLibItem
{
    public enum ShopActionType
    {
        buy,
        improve
    }

    public enum ItemType
    {
        boost,
        coins,
        skin,
        buff
    }

    [SerializeField]
    public ShopActionType action;
    [SerializeField]
    public ItemType item;
}
