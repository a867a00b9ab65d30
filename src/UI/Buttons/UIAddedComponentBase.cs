/*
 * Base for behaviours attached directly to a button; it stores the owning button passed to Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Buttons
{
    public abstract class UIAddedComponentBase : MonoBehaviour, IUIAddedComponent
    {
        public IUIButton Button { get; private set; }

        public void Init(IUIButton button)
        {
            Button = button;
        }
    }
}
