/*
 * Recommends claiming quest rewards when any in-game quest is finished, putting that quest's
 * localized title into the message.
 */
using UnityEngine;
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations 
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "ClaimQuestRewardsRecommendation", menuName = "Configs/UI/Recommendations/ClaimQuestRewardsRecommendation")]
	public class ClaimQuestRewardsRecommendation : RecommendationBase<ClaimQuestRewardsRecommendationDetails> 
	{
		protected override bool TrySetRecomendationDetails()
		{
			// A missing instance, info object or quest list gives no recommendation rather than an
			// exception.
			if (PlayFabQuestsCtrl.Instance?.InGameQuestsInfo?.quests == null) 
            {
				return false;
			}
			foreach (var quest in PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests)
			{
				// Only the first finished quest in list order is named, and later finished quests
				// are not looked at.
				if (quest.IsFinished()) 
				{
					RecommendationDetails = new ClaimQuestRewardsRecommendationDetails()
					{
						RecommendationLocalization = string.Format(Localization.Get("reward_quest_notification_message"), Localization.Get(quest.translationTitle)),
					};
					return true;
				}
			}
			return false;
		}
	}
}
