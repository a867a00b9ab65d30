/*
 * Offers the chest recommendation whenever PlayFabChestsCtrl reports a timed chest ready to open.
 * Its details are fixed text, so nothing is built here.
 */
using UnityEngine;
using SolleTia.BackEnd;

namespace UI.UGUI.Recommendations
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "ChestReadyRecommendation", menuName = "Configs/UI/Recommendations/ChestReadyRecommendation")]
	public class ChestReadyRecommendation : RecommendationBase<ChestReadyRecommendationDetails> 
	{
		protected override bool TrySetRecomendationDetails() 
		{
			return PlayFabChestsCtrl.IsAnyTimeChestReadyForOpen();
		}
	}
}
