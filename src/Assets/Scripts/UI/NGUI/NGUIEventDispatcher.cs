/*
 * Forwards NGUI click, drag and press callbacks on this object to a receiver through SendMessage.
 * Each message carries an EventInfo with the configured event id, the sending object, and the drag
 * delta or press state.
 */
using UnityEngine;

namespace Assets.Scripts.UI.NGUI
{
    public class NGUIEventDispatcher : MonoBehaviour
    {
        public GameObject eventReceiver;

        public Events eventID;

        private EventInfo eventInfo;

        /// <summary>
        /// Shared by all dispatchers: each press adds one and each release subtracts one, so
        /// IsSmthPressed is true while any dispatcher is held.
        /// </summary>
        private static int smthPressed;

        private void OnClick()
        {
            // The struct is reused, so any field a handler does not set keeps its value from the
            // previous event.
            eventInfo.eventID = eventID;
            eventInfo.buttonObj = gameObject;
            eventReceiver.SendMessage("NGUIOnClick", eventInfo);
        }

        private void OnDrag(Vector2 delta)
        {
            eventInfo.delta = delta;
            eventInfo.eventID = eventID;
            eventInfo.buttonObj = gameObject;
            eventReceiver.SendMessage("NGUIOnDrag", eventInfo);
        }

        public static bool IsSmthPressed()
        {
            return smthPressed != 0;
        }

        void OnPress(bool isDown)
        {
            if (isDown)
                smthPressed++;
            else
                smthPressed--;

            eventInfo.eventID = eventID;
            eventInfo.pressed = isDown;
            eventInfo.buttonObj = gameObject;
            eventReceiver.SendMessage("NGUIOnPress", eventInfo);
        }


        public struct EventInfo
        {
            public Vector2 delta;
            public Events eventID;
            public bool pressed;
            public GameObject buttonObj;
        }

        public enum Events
        {
            HUD_SwitchGun = 0,
            HUD_Ok = 1,
            /// <summary>
            /// Because it follows the last event, its value equals the number of events, 2.
            /// </summary>
            HUD_Num,
        }
    }
}
