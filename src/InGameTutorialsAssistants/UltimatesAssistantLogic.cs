/*
 * Ultimate-button hint. It registers with InGameAssistantsController on initialization and
 * deregisters on destruction. When the controller requests it, the hint is shown only while the
 * ultimate button reports that it can cast.
 */
using Assets.Scripts.UI.Abilities;
using JetBrains.Annotations;
using UnityEngine;

namespace InGameTutorialsAssistants
{
    public class UltimatesAssistantLogic : AbilitiesAssistantSharedLogic
    {
        #region ConfigVariables
        [SerializeField] private UIUltimateButton ultButton;
        #endregion
        protected override void InitializeSharedLogic()
        {
            InGameAssistantsController.RegisterUltimateAbility(this);
        }

        protected override void DestroyImplementation()
        {
            InGameAssistantsController.DeregisterUltimateAbility(this);
        }
        
        public override void SetAssistantObjectState(bool state)
        {
            state = state && ultButton.GetCastState;
            // Reminder and button pulsation change together, and only on an actual state change,
            // so repeated identical requests leave both untouched.
            if (reminderObject.activeSelf != state)
            {
                reminderObject.SetActive(state);
                ultButton.SetPulstation(state);
            }

        }
    }
}
