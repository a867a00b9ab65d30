/*
 * Fixed details for collecting crafted workshop items: a localized message, the claim button text
 * and no speed-up item.
 */
namespace UI.UGUI.Recommendations {
	public class WorkshopReadyItemsRecommendationDetails : IRecommendationDetails 
	{
		public string RecommendationLocalization
		{
			get { return Localization.Get("workshop_item_crafted_notification_message"); }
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
