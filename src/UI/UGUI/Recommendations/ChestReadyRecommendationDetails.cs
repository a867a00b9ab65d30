/*
 * Fixed details for the ready-chest recommendation: a localized message, the claim button text and
 * no speed-up item.
 */
namespace UI.UGUI.Recommendations
{
	public class ChestReadyRecommendationDetails : IRecommendationDetails 
	{
		public string RecommendationLocalization
		{
			get { return Localization.Get("reward_chest_notification_message"); }
		}

		public string ButtonLocalization
		{
			get { return Localization.Get("daily_reward_claim"); }
		}

		public string SpeedUpItemId
		{
			get { return null; }
		}
	}
}
