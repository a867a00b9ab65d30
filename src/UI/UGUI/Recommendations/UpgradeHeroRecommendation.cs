/*
 * Recommends starting a hero upgrade. It picks one upgradable characteristic at random across all
 * available characters and names that character in the message.
 */
using System.Collections.Generic;
using static Core.SharedSingletons;
using UnityEngine;
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations {
	[System.Serializable]
	[CreateAssetMenu(fileName = "UpgradeHeroRecommendation", menuName = "Configs/UI/Recommendations/UpgradeHeroRecommendation")]
	public class UpgradeHeroRecommendation : RecommendationBase<UpgradeHeroRecommendationDetails> {
		protected override bool TrySetRecomendationDetails() {
			// Each available character adds at most one candidate. Characters whose random
			// upgradable characteristic comes back null are skipped.
			var upgradleCharacteristics = new List<UpgradeCharacterInfo>();

			foreach (var availableCharacter in PlayFabCharacterCtrl.AvaileableCharacters) {
				var upgradeInfo = PlayFabUpgradeCharacteristicsCtrl.GetRandomUpgradableCharacteristic(availableCharacter);
				if (upgradeInfo != null) {
					upgradleCharacteristics.Add(upgradeInfo);
				}
			}

			if (upgradleCharacteristics.Count > 0) {
				// Random.Range with int arguments excludes the upper bound. With 3 candidates the
				// index is 0, 1 or 2, each equally likely.
				var upgradeInfoIndex = Random.Range(0, upgradleCharacteristics.Count);
				var chosenUpgradeInfo = upgradleCharacteristics[upgradeInfoIndex];
				var characterName = Localization.Get(ConfigsContainer.UIConfig.Characters.GetNameLocalizationKey(chosenUpgradeInfo.CharacterId));
				RecommendationDetails = new UpgradeHeroRecommendationDetails() {
					UpgradeCharacterInfo = chosenUpgradeInfo,
					RecommendationLocalization = string.Format(Localization.Get("upgrade_character_start_upgrade_notification_message"), characterName)
				};
				return true;
			}
			return false;
		}
	}
}
