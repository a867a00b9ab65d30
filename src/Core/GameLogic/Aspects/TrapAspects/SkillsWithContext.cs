using System;

namespace Core.GameLogic.Aspects.TrapAspects
{
    /// <summary>
    /// Skills that an aspect casts with the context it makes for them, as listed in its config.
    /// </summary>
    [Serializable]
    public class SkillsWithContext
    {
    }
}
