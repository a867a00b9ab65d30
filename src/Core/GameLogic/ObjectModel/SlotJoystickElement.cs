using System;
using Core.UI.SlotsElements;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Core.GameLogic.ObjectModel
{
    /// <summary>
    /// An on-screen joystick of the battle UI. OnMove gets the stick's offset from where the press
    /// started, each axis in -1..1 of radius; OnDown and OnUp get the joystick's name.
    /// </summary>
    public class SlotJoystickElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        [SerializeField]
        private JoysticksType joystickType;

        /// <summary>
        /// Screen distance that counts as a full tilt.
        /// </summary>
        [SerializeField]
        private float radius = 100f;

        private Vector2 pressPosition;

        public JoysticksType JoystickType => joystickType;

        public bool IsPressed { get; private set; }

        public event Action<string> OnDown;
        public event Action<string> OnUp;
        public event Action<float, float> OnMove;

        public void OnPointerDown(PointerEventData eventData)
        {
            IsPressed = true;
            pressPosition = eventData.position;
            OnDown?.Invoke(name);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsPressed)
                return;

            var offset = eventData.position - pressPosition;
            if (offset.magnitude > radius)
            {
                offset = offset.normalized * radius;
            }

            offset /= radius;
            OnMove?.Invoke(offset.x, offset.y);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsPressed = false;
            OnUp?.Invoke(name);
        }
    }
}
