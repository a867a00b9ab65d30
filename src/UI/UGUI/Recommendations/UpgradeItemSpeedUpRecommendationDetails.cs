/*
 * Item speed-up details. SpeedUpItemId is filled with the same value as TargetItemId, and the
 * button text is the fixed upgrade-now label.
 */
namespace UI.UGUI.Recommendations {
	public class UpgradeItemSpeedUpRecommendationDetails : IRecommendationDetails {
		public string TargetItemId { get; set; }
		public string NewCharacterId { get; set; }
		public string RecommendationLocalization { get; set; }
		public GameplayItemType GameplayItemType { get; set; }

		public string ButtonLocalization {
			get {
				return Localization.Get("inventory_screen_upgrade_now_button");
			}
		}

		public string SpeedUpItemId { get; set; }
	}
}
