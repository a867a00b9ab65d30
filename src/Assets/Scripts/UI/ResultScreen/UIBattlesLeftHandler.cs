/*
 * Shows how many won matches the player still needs to reach the next level, using the per-win
 * experience from FinishGameBonusesConfig. Awake reads that value and computes the count once. At
 * max level the container is hidden.
 */
using Core.GameLogic.Configs;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;
using UI.ResultScreen;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UIBattlesLeftHandler : MonoBehaviour
	{
        [SerializeField]
        private FinishGameBonusesConfig finishGameBonusesConfig;
        private int expForOneBattle;

        [SerializeField]
		private GameObject container;

		[SerializeField]
		private Text battlesLeftCount;

		public void SetCurrentBattlesCount()
		{
			int playerLevel = PlayFabUserInfoCtrl.currentLevel + 1; //+1 because we need next level to which player must go
			// Adds the player's stored EX currency to the experience earned in this match.
			int needExpForLevelUp =  PlayFabUserInfoCtrl.GetCurrency("EX") + FinishGameInfoContainer.TotalExperience;

			// After a level-up, the target moves one level further and progress toward it starts
			// from zero.
			if(FinishGameInfoContainer.LevelUp)
			{
				playerLevel++;
				needExpForLevelUp = 0;
			}

			// Clamping keeps the index inside LevelingSystem.Levels.
			playerLevel = Mathf.Clamp (playerLevel, 0, LevelingSystem.Levels.Count - 1);
							
			if(playerLevel >= PlayFabUserInfoCtrl.maxLevel)
			{
				container.SetActive (false);
				return;
			}

			int nextLevelExp = LevelingSystem.Levels [playerLevel];
			// Integer division rounds up, e.g. 1000 needed at 300 per win gives 4. A zero
			// WinMatchExperience would throw here.
			int battlesLeft = (nextLevelExp - needExpForLevelUp + expForOneBattle - 1) / expForOneBattle;
            battlesLeftCount.text = battlesLeft.ToString();

        }

        private void Awake()
        {
            // Without the config, expForOneBattle stays 0 and the count is never computed.
            if (finishGameBonusesConfig == null)
            {
                Debug.LogError("FinishGameBonusesConfig is null!");
            }
            else
            {
                expForOneBattle = finishGameBonusesConfig.WinMatchExperience;
                SetCurrentBattlesCount();
            }
        }
    }
}
