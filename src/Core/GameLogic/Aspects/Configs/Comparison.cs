/*
 * Comparison operators stored as a byte, valued 10 to 50 in steps of ten.
 */
using System;

namespace Core.GameLogic.Aspects.Configs 
{
    [Serializable]
    public enum Comparison : byte
    {
        Less = 10,
        LessOrEqual = 20,
        Equal = 30,
        MoreOrEqual = 40,
        More = 50
    }
}
