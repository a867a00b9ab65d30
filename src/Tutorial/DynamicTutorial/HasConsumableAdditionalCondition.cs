/*
 * Passes when the inventory controller reports a free item for the "Perks" key.
 */
using SolleTia.BackEnd;

namespace Tutorial.DynamicTutorial
{
    public class HasConsumableAdditionalCondition : DynamicTutorialAdditionalCondition
    {
        public override bool IsAbleEnter() => PlayFabInventoryCtrl.IsHasFreeItem("Perks");
    }
}
