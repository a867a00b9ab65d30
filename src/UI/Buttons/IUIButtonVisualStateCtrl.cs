/*
 * Contract for a button's look. It registers a grayscale material and dependent or grayscale
 * graphics, where CanBeNull marks null as accepted. It also switches the visual state, optionally
 * instantly, and toggles raycasting.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public interface IUIButtonVisualStateCtrl
    {
        void InitGrayscaleMaterial(Material grayscaleMaterial);
        void AddDependentGraphics([CanBeNull] Graphic[] newGraphics);
        void AddDependentGraphic([CanBeNull] Graphic newGraphic);
        void AddGrayscaleGraphics([CanBeNull] Graphic[] newGraphics);
        void AddGrayscaleGraphic([CanBeNull] Graphic newGraphic);
        void SetGraphicState(GraphicState state, bool instant = false);
        void SetRaycastValue(bool value);
    }
}
