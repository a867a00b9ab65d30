/*
 * Turns pointer input on a button into its click and double-click callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Buttons
{
    public class UIClickableAddedComponent : UIAddedComponentBase, IPointerDownHandler, IPointerClickHandler
    {
        private const float doubleClickInterval = 0.2f;
        private float lastClickTime;

        public void OnClick()
        {
            Button.OnClick?.Invoke(Button);
        }

        public void OnDoubleClick()
        {
            Button.OnDoubleClick?.Invoke(Button);
        }

        /// <summary>
        /// The click fires on press rather than release, so OnClick always comes before
        /// double-click detection.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            OnClick();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click within 0.2 seconds of the previous one fires a double-click: clicks at 1.00
            // and 1.15 qualify, while 1.00 and 1.25 do not. The timestamp updates on every click,
            // so a third quick click fires another double-click.
            if (Time.time <= lastClickTime + doubleClickInterval)
            {
                OnDoubleClick();
            }

            lastClickTime = Time.time;
        }
    }
}
