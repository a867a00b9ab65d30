/*
 * Sets tutorial event flags in TutorialEventsCtrl. The step can first reset every event to false
 * and then apply each EventAction in order. An action is keyed either by an explicit event name or
 * by a global event enum value turned into its name, and an action with neither is logged as an
 * error.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_TutorialEvents : TutorialAction
    {
        [System.Serializable]
        public class EventAction
        {
            public TutorialEventsCtrl.TutorialGlobalEvents globalEvent;
            public string eventName;
            public bool value;
        }

        public EventAction[] setEvents;
        public bool resetAllEventToFalse;

        public override void StartAction()
        {
            // The reset runs before the list, so the listed values are the ones left afterwards.
            if (resetAllEventToFalse)
            {
                TutorialEventsCtrl.ResetAllToFalse();
            }

            foreach (var a in setEvents)
            {
                // A non-empty eventName takes precedence over globalEvent.
                if (!string.IsNullOrEmpty(a.eventName))
                {
                    TutorialEventsCtrl.SetEvent(a.eventName, a.value);
                }
                else if (a.globalEvent != TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_NaN)
                {
                    // The enum member's name is used as the event key, so a global event and a
                    // string event with the same text reach SetEvent with the same key.
                    TutorialEventsCtrl.SetEvent(a.globalEvent.ToString(), a.value);
                }
                else
                {
                    // Reached when eventName is empty and globalEvent is GlobalEvent_NaN; the
                    // action is skipped and the loop goes on.
                    Debug.LogError("EMPTY EVENT!");
                }
            }
        }
    }
}
