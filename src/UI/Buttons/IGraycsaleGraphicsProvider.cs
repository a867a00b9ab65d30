/*
 * UI component exposing grayscale Graphic objects singly or as an array; either result may be
 * null.
 */
using JetBrains.Annotations;
using UnityEngine.UI;

namespace UI.Buttons
{
    public interface IGraycsaleGraphicsProvider : IUIComponent
    {
        [CanBeNull]
        Graphic[] GetGrayscaleGraphics();

        [CanBeNull]
        Graphic GetGrayscaleGraphic();        
    }
}
