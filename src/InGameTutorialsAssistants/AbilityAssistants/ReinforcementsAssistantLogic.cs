/*
 * Shows the reinforcements reminder and replays its "Show" animation from the first frame whenever
 * casting is possible and the updateDelay interval has passed.
 */
using UnityEngine;

namespace InGameTutorialsAssistants.AbilityAssistants
{
   
    public class ReinforcementsAssistantLogic : AbilitiesTutorialAssistantSharedLogic
    {
        [SerializeField] private float updateDelay = 15;
        private float nextUpdateTime = 0;
        [SerializeField] private Animator elementAnimator;

        private void Awake()
        {
            // The first reminder is held back one full delay after Awake, for example 15 seconds
            // with the default.
            nextUpdateTime = Time.time + updateDelay;
        }

        public override void CanCastUpdateLogic()
        {
            if (nextUpdateTime > Time.time)
                return;

            reminderObject.SetActive(true);
            elementAnimator.Play("Show",-1,0);
            
            nextUpdateTime = Time.time + updateDelay;
        }
    }
}
