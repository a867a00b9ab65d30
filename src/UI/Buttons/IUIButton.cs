/*
 * Contract for a UI button with an id, a type and an unlock level, settable click and double-click
 * callbacks, simulated clicks, and typed lookup of attached UI components.
 */
using System;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    public interface IUIButton
    {
        Transform transform { get; }
        GameObject gameObject { get; }
        string Id { get; }
        GameplayItemType Type { get; }
        int UnlockLevel { get; }
        void SetParent(Transform parent);

        UILayersSetter LayersSetter { get; }

        IUIButtonVisualStateCtrl VisualStateCtrl { get; }

        /// <summary>
        /// OnClick is a settable delegate, so plain assignment replaces any earlier handler; to
        /// keep several handlers, combine them with += on the property.
        /// </summary>
        Action<IUIButton> OnClick { get; set; }

        Action<IUIButton> OnDoubleClick { get; set; }

        void SimulateClick();
        void SimulateDoubleClick();

        void SetActive(bool value);
        void AddComponent(IUIComponent component);
        void Refresh();
        T GetUIComponent<T>() where T : class, IUIComponent;
        void DisableRaycast(bool value);
    }
}
