/*
 * Serializable layer ids with explicit int values 0, 10, 20 and 30, spaced by ten.
 */
using System;

namespace UI.Buttons
{
    [Serializable]
    public enum UIGraphicLayer : int
    {
        Default                 = 00,
        Before                  = 10,
        Overlay                 = 20,
        MainTransform           = 30
    }
}
