/*
 * Inventory categories, valued 0 to 2 in declaration order.
 */
using System;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    public enum InventoryType
    {
        Abilities,
        Reinforcements,
        Towers
    }
}
