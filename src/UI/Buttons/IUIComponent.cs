/*
 * Base contract for a button-bound UI component, exposing its transform, GameObject and owning
 * button, set through Init.
 */
using UnityEngine;

namespace UI.Buttons
{
    public interface IUIComponent
    {
        Transform transform { get; }

        GameObject gameObject { get; }

        IUIButton Button { get; }

        void Init(IUIButton button);
    }
}
