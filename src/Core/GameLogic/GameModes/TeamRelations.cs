using System;

namespace Core.GameLogic.GameModes
{
    /// <summary>
    /// Both is zero, so the default covers allied and enemy alike.
    /// </summary>
    [Serializable]
    public enum TeamRelations
    {
        Both = 0,
        Allied = 1,
        Enemy = 2,
        /// <summary>
        /// No relation of its own: the team check is left to the targeting settings.
        /// </summary>
        Targeting = 3
    }
}
