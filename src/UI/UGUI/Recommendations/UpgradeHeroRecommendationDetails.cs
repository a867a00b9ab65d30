/*
 * Hero-upgrade details: the recommendation sets the message and the chosen characteristic. The
 * button text is fixed and there is no speed-up item.
 */
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations {
	public class UpgradeHeroRecommendationDetails : IRecommendationDetails {
		public string RecommendationLocalization { get; set; }
		public UpgradeCharacterInfo UpgradeCharacterInfo { get; set; }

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
