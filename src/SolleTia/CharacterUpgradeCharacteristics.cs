using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;

namespace SolleTia
{
    /// <summary>
    /// A hero's characteristics (Damage, Speed, Life, Ultimate, Rage) and their upgrade levels,
    /// raised with chips. The hero's chips are the uses of its "Chip-&lt;characterId&gt;" item;
    /// those set in characteristics are what their levels cost, the rest are free.
    /// </summary>
    public class CharacterUpgradeCharacteristics
    {
        public string CharacterName { get; }

        public Dictionary<string, CharacteristicsValue> characteristics { get; } = new Dictionary<string, CharacteristicsValue>
        {
            { GlobalConstants.UpgradesCharacteristics.DAMAGE, new CharacteristicsValue() },
            { GlobalConstants.UpgradesCharacteristics.SPEED, new CharacteristicsValue() },
            { GlobalConstants.UpgradesCharacteristics.LIFE, new CharacteristicsValue() },
            { GlobalConstants.UpgradesCharacteristics.ULTIMATE, new CharacteristicsValue() },
            { GlobalConstants.UpgradesCharacteristics.RAGE, new CharacteristicsValue() }
        };

        public CharacterUpgradeCharacteristics(string characterName)
        {
            CharacterName = characterName;
        }

        public void UpdateCharacteristicById(string characteristicId, int level, DateTime timeToActivate, bool underUpgrade)
        {
            if (!characteristics.TryGetValue(characteristicId, out var value))
            {
                value = new CharacteristicsValue();
                characteristics[characteristicId] = value;
            }
            value.UpdateCharacteristics(level, timeToActivate, underUpgrade);
        }

        public int GetTotalChipsCount()
        {
            return PlayFabInventoryCtrl.GetItemById(CatalogItemExtensions.CHIP_ID_PREFIX + CharacterName)?.RemainingUses ?? 0;
        }

        /// <summary>
        /// What the levels reached cost: level L took the costs of levels 0 to L, and an upgrade
        /// still running has paid for its level already.
        /// </summary>
        public int GetSettedChipsCount()
        {
            var costs = ChipsUpgradeSystem.ChipsCharacteristicsCosts;
            if (costs == null)
                return 0;

            var setted = 0;
            foreach (var value in characteristics.Values)
            {
                var paidLevel = value.IsUnderUpgradeButNotUpgradedYet ? value.GetCurrentLevel() + 1 : value.GetCurrentLevel();
                setted += costs.Take(Math.Min(paidLevel + 1, costs.Count)).Sum();
            }
            return setted;
        }

        public int GetFreeChipsCount()
        {
            return Math.Max(0, GetTotalChipsCount() - GetSettedChipsCount());
        }
    }
}
