/*
 * Kinds of in-game bonus, valued 0 to 3 in order.
 */
using System;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    public enum InGameBonusType
    {
        Heal = 0,
        Damage = 1,
        Shield = 2,
        BossMorpher = 3
    }
}
