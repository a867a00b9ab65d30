using System.Collections.Generic;

namespace SolleTia.CharacterUpgrades
{
    /// <summary>
    /// An item's upgrade table from title data, one entry per level: how long the upgrade takes
    /// (seconds), what it costs in parts (scrap) and in money to finish at once, and the player
    /// level it needs.
    /// </summary>
    public struct UpgradeItemsInfo
    {
        public List<int> Durations;
        public List<int> CostScrap;
        public List<int> CostMoneyForImmediateUpgrade;
        public List<int> Level;
    }
}
