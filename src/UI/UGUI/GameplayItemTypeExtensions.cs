namespace UI.UGUI
{
    /// <summary>
    /// Groups of item types as the equipment slots see them: abilities have their own slots;
    /// weapons, towers and reinforcements share the common slots; consumables and perks have
    /// their own.
    /// </summary>
    public static class GameplayItemTypeExtensions
    {
        public static bool IsAbility(this GameplayItemType type)
        {
            return type == GameplayItemType.Ability;
        }

        public static bool IsWeapon(this GameplayItemType type)
        {
            return type == GameplayItemType.Weapon;
        }

        public static bool IsCommon(this GameplayItemType type)
        {
            return type == GameplayItemType.Weapon || type == GameplayItemType.Tower || type == GameplayItemType.Reinforcement;
        }

        public static bool IsConsumable(this GameplayItemType type)
        {
            return type == GameplayItemType.Consumable;
        }

        public static bool IsPerk(this GameplayItemType type)
        {
            return type == GameplayItemType.Perk;
        }

        /// <summary>
        /// Types that have unlock data (level, price, duration); Any stands for an id that no
        /// category knows.
        /// </summary>
        public static bool IsUnlockableType(this GameplayItemType type)
        {
            return type != GameplayItemType.Any;
        }
    }
}
