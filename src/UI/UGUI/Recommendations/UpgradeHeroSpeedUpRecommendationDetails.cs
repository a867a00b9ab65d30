/*
 * Hero speed-up details. Unlike the start-upgrade details, SpeedUpItemId is settable and holds the
 * composite characteristic/character id.
 */
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations {
	public class UpgradeHeroSpeedUpRecommendationDetails : IRecommendationDetails {
		public string RecommendationLocalization { get; set; }
		public UpgradeCharacterInfo UpgradeCharacterInfo { get; set; }

		public string ButtonLocalization {
			get {
				return Localization.Get("inventory_screen_upgrade_now_button");
			}
		}

		public string SpeedUpItemId { get; set; }
	}
}
