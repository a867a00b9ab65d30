/*
 * Sets up a named UI button for a confirmation step. When the step starts, the button is looked up
 * by name, and if it has a UITutorialButton, the configured event name and status are written into
 * that component's onClickEvent and onClickValue fields.
 */
using UI.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_ConfirmDirective : TutorialAction
    {
        public string confirmationCompleteEventName;
        public bool confirmationCompleteEventStatus;
        public string confirmationButtonName;

        public override void StartAction()
        {
            // With no button name there is nothing to look up, so the step has no effect.
            if (!string.IsNullOrEmpty(confirmationButtonName))
            {
                // GameObject.Find only returns active objects, so the button must be active in the
                // hierarchy when this step starts.
                var confirmationButton = GameObject.Find(confirmationButtonName);
                if (confirmationButton != null)
                {
                    var tutorialButton = confirmationButton.GetComponent<UITutorialButton>();
                    // If the button exists but has no UITutorialButton, the step changes nothing
                    // and reports no error.
                    if (tutorialButton != null)
                    {
                        tutorialButton.onClickEvent = confirmationCompleteEventName;
                        tutorialButton.onClickValue = confirmationCompleteEventStatus;
                    }
                }
            }
        }
    }
}
