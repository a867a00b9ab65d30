using System;

namespace Core.GameLogic.Morphing
{
    /// <summary>
    /// How health is carried over when an object morphs into another (and back), set in the morph
    /// action's config.
    /// </summary>
    [Serializable]
    public enum HealthMigrationType
    {
        None = 0
    }
}
