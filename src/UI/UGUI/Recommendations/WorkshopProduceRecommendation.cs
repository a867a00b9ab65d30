/*
 * Recommends producing in the workshop when the player is logged in, has a free slot, has nothing
 * waiting to collect and can afford at least one item.
 */
using UnityEngine;
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "WorkshopProduceRecommendation", menuName = "Configs/UI/Recommendations/WorkshopProduceRecommendation")]
	public class WorkshopProduceRecommendation : RecommendationBase<WorkshopProduceRecommendationDetails> 
	{
		protected override bool TrySetRecomendationDetails()
		{
			// Each early exit returns false and leaves the previously stored details untouched.
			if (!PlayFabCtrl.IsLogged) 
            {
				return false;
			}
			if (PlayFabWorkshopCtrl.MaximumSlotsUsed()) 
            {
				return false;
			}
			if (PlayFabWorkshopCtrl.HasReadyItems()) 
            {
				return false;
			}
			// The MO pass runs to the end before the GD pass starts. So an affordable MO item
			// selects Chips even when GD items are affordable too.
			foreach (var allWorkshopItem in PlayFabWorkshopCtrl.AllWorkshopItemsInfo)
			{
				var workshopItem = allWorkshopItem.Value;
				if (workshopItem.Currency == "MO")
				{
					if (PlayFabUserInfoCtrl.ValidateCurrency(workshopItem.Currency, workshopItem.Price))
					{
						RecommendationDetails = new WorkshopProduceRecommendationDetails()
						{
							ShowOption = WorkshopShowOption.Chips
						};
						return true;
					}
				}
			}
			foreach (var allWorkshopItem in PlayFabWorkshopCtrl.AllWorkshopItemsInfo)
			{
				var workshopItem = allWorkshopItem.Value;
				if (workshopItem.Currency == "GD")
				{
					if (PlayFabUserInfoCtrl.ValidateCurrency(workshopItem.Currency, workshopItem.Price))
					{
						RecommendationDetails = new WorkshopProduceRecommendationDetails()
						{
							ShowOption = WorkshopShowOption.Resources
						};
						return true;
					}
				}
			}
			return false;
		}
	}
}
