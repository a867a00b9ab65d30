/*
 * Reminder for attack consumables that registers with InGameAssistantsController when initialized
 * and deregisters when destroyed, keeping the base class's plain show and hide.
 */
namespace InGameTutorialsAssistants
{
    public class AttackConsumablesAssistantLogic : AbilitiesAssistantSharedLogic
    {
        #region Auxiliary Logic

        protected override void InitializeSharedLogic()
        {
            InGameAssistantsController.RegisterAttackConsumable(this);
        }

        protected override void DestroyImplementation()
        {
            InGameAssistantsController.DeregisterAttackConsumable(this);
        }

        #endregion
    }
}
