/*
 * Item-upgrade details: the target item, its type, an optional character id for unique items and
 * the message. The button text is fixed and there is no speed-up item.
 */
namespace UI.UGUI.Recommendations {
	public class UpgradeItemRecommendationDetails : IRecommendationDetails {
		public string TargetItemId { get; set; }
		public string NewCharacterId { get; set; }
		public GameplayItemType GameplayItemType { get; set; }
		public string RecommendationLocalization { get; set; }

		public string ButtonLocalization {
			get {
				return Localization.Get("lobby_invitation_ok");
			}
		}

		public string SpeedUpItemId {
			get {
				return null;
			}
		}
	}
}
