/*
 * Sets each listed tutorial event to its boolean value when the step starts, in list order.
 * EventWithValue is a serializable name and value pair, so the list can be edited in the
 * inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialSetEventsValuesAction : TutorialAction
    {
        [SerializeField]
        public List<EventWithValue> Events = new List<EventWithValue>();
        
        public override void StartAction()
        {
            foreach (var ev in Events)
            {
                TutorialEventsCtrl.SetEvent(ev.EventName, ev.EventValue);
            }
        }
    }

    [System.Serializable]
    public class EventWithValue
    {
        public string EventName;
        public bool EventValue;
    }
}
