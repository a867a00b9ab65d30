/*
 * Reminder for defensive consumables that registers through RegisterDefendAbility. Callers feed a
 * health aspect into UpdateLogic, which shows the reminder only while health is below
 * percentToShow.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace InGameTutorialsAssistants
{
    public class DefendConsumablesAssistantLogic : AbilitiesAssistantSharedLogic
    {
        #region Fields

        [SerializeField] private float percentToShow = .6f;
        
        #endregion


        #region Auxiliary Logic

        protected override void InitializeSharedLogic()
        {
            InGameAssistantsController.RegisterDefendAbility(this);
        }

        protected override void DestroyImplementation()
        {
            InGameAssistantsController.DeregisterDefendAbility(this);
        }

        #endregion


        #region Meta Logic

        public void UpdateLogic(IHealthAspect healthAspect)
        {
            // A null aspect hides the reminder instead of reading health.
            if(healthAspect == null) { SetAssistantObjectState(false); return; }

            // The comparison is strict: with 0.6, health at 0.59 shows the reminder and exactly
            // 0.6 hides it.
            SetAssistantObjectState(healthAspect.HealthPercent < percentToShow);
        }

        #endregion
    }
}
