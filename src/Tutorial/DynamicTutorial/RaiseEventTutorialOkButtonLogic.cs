/*
 * Ok-button action that asks the controller to raise one specific step of one specific tutorial,
 * both chosen in the Inspector.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class RaiseEventTutorialOkButtonLogic : TutorialOkButtonLogic
    {
        [SerializeField] private DynamicTutorialType tutorialType;
        [SerializeField] private DynamicTutorialStepType stepType;

        public override void Execute()
        {
            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(tutorialType, stepType);
        }
    }
}
