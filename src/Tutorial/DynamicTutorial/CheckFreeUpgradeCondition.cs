/*
 * Passes only when the configured element is a free upgrade. Checking a non-free element also
 * finishes the configured tutorial through the controller, so calling this has a side effect.
 */
using UI.UGUI;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class CheckFreeUpgradeCondition : DynamicTutorialAdditionalCondition
    {
        [SerializeField] private string elementId;
        [SerializeField] private DynamicTutorialType tutorialType;

        public override bool IsAbleEnter()
        {
            if (UpgradesDescriptionPanel.IsItFreeUpgradeElement(elementId) == false)
            {
                DynamicTutorialsController.Instance.FinishTutorial(tutorialType);
                return false;
            }

            return true;
        }
    }
}
