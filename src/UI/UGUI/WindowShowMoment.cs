/*
 * Serializable moments at which a window can be shown, from login to custom conditions and game
 * load.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum WindowShowMoment
    {
        ShowAtLogin,

        ShowAtEnterMatchPanel,

        ShowAtViewMatchPanel,

        ShowAtCustomConditions,

        ShowAtLoadGame,
    }
}
