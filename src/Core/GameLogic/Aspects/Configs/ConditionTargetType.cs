/*
 * Byte enum choosing whether a condition checks the target or the caster.
 */
using System;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    public enum ConditionTargetType : byte
    {
        Target = 0, 
        Caster = 10,
    }
}
