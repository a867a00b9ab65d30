/*
 * Once the panel is shown and a real-time delay has passed, it either marks the tutorial part
 * finished and moves the tutorial flow on, or leaves to the menu when the part was already passed.
 * The button and title show only for a part not yet passed.
 */
using System.Collections;
using UnityEngine;
using UI.UGUI;

namespace UI.UGUI
{
    public class FinishTutorialPart1Panel : MonoBehaviour
    {
        public float transitionDelay = 1.5f;

        public GameObject schematicTutorBtn;
        public GameObject titleLabel;
        
        public TutorialType tutorialType;

        void OnEnable()
        {
            schematicTutorBtn.SetActive(!TutorialManager.IsTutorialPartAlreadyPassed(tutorialType));
            titleLabel.SetActive(!TutorialManager.IsTutorialPartAlreadyPassed(tutorialType));
            StartCoroutine(DelayedStartTutorPart3());
        }

        protected IEnumerator DelayedStartTutorPart3()
        {
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(transitionDelay));
            // Checked again after the wait, so the choice reflects the state at the end of the
            // delay.
            if (!TutorialManager.IsTutorialPartAlreadyPassed(tutorialType))
            {
                TutorialManager.FinishTutorialPart(tutorialType, false);
                TutorialManager.ProcessTutorials();
            }
            else
            {
                Core.Client.ClientController.ExitToMenu();
            }
            StopCoroutine(DelayedStartTutorPart3());
        }
    }
}
