/*
 * Serializable unique-item filter: ability, gun, or all.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum UniqueItemType
    {
        Ability,
        Gun,
        All
    }
}
