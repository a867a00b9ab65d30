/*
 * Pairs an item id with the characteristics class name mapped from its gameplay type. The public
 * constructor takes the type, and the private one takes a name that is already mapped.
 */
namespace UI.UGUI
{
    /// <summary>
    /// The item picked for an upgrade and its characteristics class ("abilities", "towers",
    /// "reinforcements" or "guns"); Empty has neither.
    /// </summary>
    public struct SelectedItemData
    {
        /// <summary>
        /// This is built through the private constructor, so ItemId and ItemClass are both null.
        /// </summary>
        public static readonly SelectedItemData Empty = new SelectedItemData(null, null);

        public string ItemId { get; }
        public string ItemClass { get; }

        public SelectedItemData(string itemId, GameplayItemType itemType)
            : this(itemId, ClassOfType(itemType))
        {
        }

        private SelectedItemData(string itemId, string itemClass)
        {
            ItemId = itemId;
            ItemClass = itemClass;
        }

        private static string ClassOfType(GameplayItemType itemType)
        {
            switch (itemType)
            {
                case GameplayItemType.Ability:
                    return UGUIConstants.Upgrades.AbilitiesCharacteristicsName;
                case GameplayItemType.Tower:
                    return UGUIConstants.Upgrades.TowersCharacteristicsName;
                case GameplayItemType.Reinforcement:
                    return UGUIConstants.Upgrades.ReinforcementsCharacteristicsName;
                case GameplayItemType.Weapon:
                    return UGUIConstants.Upgrades.GunsCharacteristicsName;
                // Any other type, such as Any, keeps the id but leaves ItemClass null. For
                // example, Weapon gives the guns class.
                default:
                    return null;
            }
        }
    }
}
