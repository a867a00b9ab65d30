/*
 * Reminder for attack abilities. Once initialized it registers with InGameAssistantsController,
 * and it deregisters when destroyed. Showing the reminder also restarts its "Show" animation,
 * while hiding it only deactivates the object.
 */
using UnityEngine;

namespace InGameTutorialsAssistants
{
    public class AttackAbilitiesAssistantLogic : AbilitiesAssistantSharedLogic
    {
        #region Fields

        [SerializeField] private Animator selfAnimator;

        #endregion


        #region Auxiliary Logic

        protected override void InitializeSharedLogic()
        {
            InGameAssistantsController.RegisterAttackAbility(this);
        }

        protected override void DestroyImplementation()
        {
            InGameAssistantsController.DeregisterAttackAbility(this);
        }

        #endregion


        #region Utility Methods

        public override void SetAssistantObjectState(bool state)
        {
            if(reminderObject.activeSelf == state) { return; }

            reminderObject.SetActive(state);

            if(state)
            {
                // Normalized time 0 starts the state from its beginning, so the animation replays
                // on every show rather than resuming partway.
                selfAnimator.Play("Show", -1, 0f);
            }
        }

        #endregion
    }
}
