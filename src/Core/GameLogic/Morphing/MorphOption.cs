using System;

namespace Core.GameLogic.Morphing
{
    /// <summary>
    /// Options of a morph, set in the morph action's config and carried with the morph.
    /// </summary>
    [Serializable]
    [Flags]
    public enum MorphOption
    {
        None = 0
    }
}
