/*
 * Lists the items the workshop produces and the rewards granted at each level, made up of details,
 * money and items.
 */
using System;

[Serializable]
public class WorkshopRewards
{
    public ProducedItem[] ProducedItems;
    public RewardedItemsForLevel[] RewardedItems;

    [Serializable]
    public class RewardedItemsForLevel
    {
        public int Level;
        public int Details;
        public int Money;
        public ProducedItem[] Items;
    }

    [Serializable]
    public class ProducedItem
    {
        public string ItemId;
        public string CatalogName;
        public int Amount;
    }
}
