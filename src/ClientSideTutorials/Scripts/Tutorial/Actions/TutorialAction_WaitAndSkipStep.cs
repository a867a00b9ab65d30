/*
 * Blocks input while waiting for any listed tutorial event to hold its required value; otherwise a
 * blocker click or the countdown forces every listed event to be set. Awake disables the
 * component, so Update runs only after StartAction arms the blocker and resets the countdown.
 * Either outcome disarms the blocker and disables the component again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_WaitAndSkipStep : TutorialAction
    {
        [SerializeField] private List<TutorialStep.TransitionEvent> eventsToWork = new List<TutorialStep.TransitionEvent>();        
        [SerializeField]
        private float timeToAutoStop = 5f;

        [SerializeField]
        Graphic blocker;
        [SerializeField]
        Button blockerButton;

        float nextAutoStopTime;

        private void Awake()
        {
            enabled = false;
            blocker.raycastTarget = false;
            blockerButton.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            // Removes every click listener on the button, not only the OnClick listener added in
            // Awake.
            blockerButton.onClick.RemoveAllListeners();
        }

        public override void StartAction()
        {
            enabled = true;
            blocker.raycastTarget = true;
            blockerButton.interactable = true;
            // The countdown is in seconds and starts from the serialized value; with the default
            // of 5, the events are forced about 5 seconds after the action starts.
            nextAutoStopTime = timeToAutoStop;
        }

        public void OnClick()
        {
            ExecuteEvents();
        }

        void Update()
        {
            var check = false;
            foreach (var item in eventsToWork)
            {                                               
                // One matching event is enough, and the remaining events are not checked.
                if (TutorialEventsCtrl.CheckEventStatus(item.eventName, item.requiredValue))
                {
                    check = true;
                    break;
                }
            }
            if (check)
            {
                enabled = false;
                blocker.raycastTarget = false;
                blockerButton.interactable = false;
            }
            else
            {
                nextAutoStopTime -= Time.deltaTime;
                if (nextAutoStopTime <= 0f)
                {                  
                    ExecuteEvents();
                }
            }
        }

        void ExecuteEvents()
        {
            // Sets every listed event, including any that already match.
            foreach (var item in eventsToWork)
            {
                TutorialEventsCtrl.SetEvent(item.eventName, item.requiredValue);
            }
            blocker.raycastTarget = false;
            blockerButton.interactable = false;
            enabled = false;
        }
    }
}
