/*
 * Recommends speeding up the hero upgrade currently in progress and names the upgraded character
 * in the message.
 */
using static Core.SharedSingletons;
using UnityEngine;
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations {
	[System.Serializable]
	[CreateAssetMenu(fileName = "UpgradeHeroSpeedUpRecommendation", menuName = "Configs/UI/Recommendations/UpgradeHeroSpeedUpRecommendation")]
	public class UpgradeHeroSpeedUpRecommendation : RecommendationBase<UpgradeHeroSpeedUpRecommendationDetails> {
		protected override bool TrySetRecomendationDetails() {
			var currentUpgradabble = PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableCharacteristic();
			// With no current upgrade there is nothing to speed up, so no recommendation is made.
			if (currentUpgradabble != null) {
				var characterName = Localization.Get(ConfigsContainer.UIConfig.Characters.GetNameLocalizationKey(currentUpgradabble.CharacterId));
				var recomendationInfo = string.Format(Localization.Get("upgrade_character_speedup_notification_message"), characterName);
				// The speed-up id joins the characteristic name and the character id with an
				// underscore. For example, characteristic Speed on character C1 gives Speed_C1.
				var speedupitemId = $"{currentUpgradabble.CharcateristicsName}_{currentUpgradabble.CharacterId}";
				RecommendationDetails = new UpgradeHeroSpeedUpRecommendationDetails() {
					UpgradeCharacterInfo = currentUpgradabble,
					RecommendationLocalization = recomendationInfo,
					SpeedUpItemId = speedupitemId
				};

				return true;
			}

			return false;
		}
	}
}
