using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// A slot of the battle UI that holds a button (an ability, a consumable, a reinforcement);
    /// ElementName is the PlayFab id of what the button stands for. OnDown and OnUp get that name
    /// when the slot is pressed and released.
    /// </summary>
    public class SlotButtonElement : MonoBehaviour, ISlotElement, IPointerDownHandler, IPointerUpHandler
    {
        public string ElementName { get; private set; }

        public event Action<string> OnDown;
        public event Action<string> OnUp;

        public void SetElementName(string elementName)
        {
            ElementName = elementName;
        }

        /// <summary>
        /// Drops every press and release handler.
        /// </summary>
        public void Clear()
        {
            OnDown = null;
            OnUp = null;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDown?.Invoke(ElementName);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnUp?.Invoke(ElementName);
        }
    }
}
