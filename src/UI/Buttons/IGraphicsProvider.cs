/*
 * UI component exposing its Graphic or an array of Graphics; either result may be null.
 */
using JetBrains.Annotations;
using UnityEngine.UI;

namespace UI.Buttons
{
    public interface IGraphicsProvider : IUIComponent
    {
        [CanBeNull]
        Graphic[] GetGraphics();

        [CanBeNull]
        Graphic GetGraphic();
    }
}
