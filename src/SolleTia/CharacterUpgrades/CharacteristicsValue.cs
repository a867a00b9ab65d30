using System;
using Core.Upgrades;
using SolleTia.BackEnd;

namespace SolleTia.CharacterUpgrades
{
    /// <summary>
    /// The upgrade level of a hero characteristic or an item. Levels start at -1 (not upgraded).
    /// While an upgrade runs, TimeToActivate is when it is done: until then the level is the one
    /// before it, from then on the next one.
    /// </summary>
    public class CharacteristicsValue
    {
        private int level = -1;

        public DateTime TimeToActivate { get; private set; }

        public bool IsUnderUpgrade { get; private set; }

        public bool IsNotUnderUpgrade => !IsUnderUpgrade;

        public bool IsUnderUpgradeAndUpgraded => IsUnderUpgrade && PlayFabCtrl.ServerTime >= TimeToActivate;

        public bool IsUnderUpgradeButNotUpgradedYet => IsUnderUpgrade && PlayFabCtrl.ServerTime < TimeToActivate;

        public bool IsMaxLevelItem => GetCurrentLevel() >= UpgradesHandler.MAX_UPGRADES_LEVEL;

        public void UpdateCharacteristics(int level, DateTime timeToActivate, bool underUpgrade)
        {
            this.level = level;
            TimeToActivate = timeToActivate;
            IsUnderUpgrade = underUpgrade;
        }

        public int GetCurrentLevel()
        {
            return IsUnderUpgradeAndUpgraded ? level + 1 : level;
        }
    }
}
