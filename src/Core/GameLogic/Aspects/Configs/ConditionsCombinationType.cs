/*
 * Chooses whether conditions combine with logical And or Or.
 */
using System;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    public enum ConditionsCombinationType
    {
        And = 0,
        Or = 1
    }
}
