/*
 * Lets the tutorial enter only when no upgradable item id is current, meaning the id is null or
 * empty.
 */
using SolleTia.BackEnd;

namespace Tutorial.DynamicTutorial
{
    public class CheckAnyUpgradeAdditionalCondition : DynamicTutorialAdditionalCondition
    {
        public override bool IsAbleEnter() =>
            string.IsNullOrEmpty(PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId());
    }
}
