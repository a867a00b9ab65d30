/*
 * Recommends collecting workshop output whenever PlayFabWorkshopCtrl reports ready items. Its
 * details are fixed and need no setup here.
 */
using UnityEngine;
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations 
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "WorkshopReadyItemsRecommendation", menuName = "Configs/UI/Recommendations/WorkshopReadyItemsRecommendation")]
	public class WorkshopReadyItemsRecommendation : RecommendationBase<WorkshopReadyItemsRecommendationDetails> 
	{
		protected override bool TrySetRecomendationDetails() 
		{
			return PlayFabWorkshopCtrl.HasReadyItems();
		}
	}
}
