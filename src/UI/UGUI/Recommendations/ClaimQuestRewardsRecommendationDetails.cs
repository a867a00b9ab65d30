/*
 * Quest-reward details: the message is set for each finished quest, the button text is fixed and
 * SpeedUpItemId is always null.
 */
namespace UI.UGUI.Recommendations 
{
	public class ClaimQuestRewardsRecommendationDetails : IRecommendationDetails 
	{
		public string RecommendationLocalization { get; set; }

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
