/*
 * Recommendation condition that passes once the player's level reaches the configured
 * requiredLevel.
 */
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI.Recommendations
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "PlayerHasLevelCondition", menuName = "Configs/UI/RecommendationConditions/PlayerHasLevelCondition")]
	public class PlayerHasLevelCondition : RecommendationConditionConfig 
	{
		[SerializeField]
		[Header("Уровень (начиная с 1)")]
		private int requiredLevel;

		/// <summary>
		/// currentLevel is raised by one before it is compared with the 1-based setting, so
		/// requiredLevel 3 passes when currentLevel is 2.
		/// </summary>
		public override bool ConditionPerformed() 
		{
			return PlayFabUserInfoCtrl.currentLevel + 1 >= requiredLevel;
		}
	}
}
