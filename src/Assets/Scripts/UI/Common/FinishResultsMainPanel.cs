using Assets.Scripts.UI.ResultScreen;
using Core;
using Core.GameLogic.SessionFinisher;
using JetBrains.Annotations;
using UI.ResultScreen;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// Root panel of the match results, which the battle UI creates under its panels on first use: its tabs (the
    /// game's result, the players' stats with the ranks, the player's progress) come one after another, each once
    /// the one before has finished its presentation; the player goes back to the lobby from it.
    /// </summary>
    public class FinishResultsMainPanel : MonoBehaviour
    {
        [SerializeField] private GameResultsPanel gameResultsPanel;
        [SerializeField] private GameStatsPanel gameStatsPanel;
        [SerializeField] private PlayerProgressPanel playerProgressPanel;

        private IFinishBoardTabPanel[] tabs;
        private int shownTabs;

        [UsedImplicitly]
        private void OnEnable()
        {
            // The match gives no bonuses of its own; the banks are the local user's.
            FinishGameInfoContainer.RegisterBonuses(new FinishGameBonusesContainer(new FinishGameBonus[0], 0, 0), false);
            var localData = SharedSingletons.Game.ModeData.SessionFinisher.GetLocalFinishGameData();
            if (localData != null)
            {
                FinishGameInfoContainer.RegisterBanks(localData);
            }

            tabs = new IFinishBoardTabPanel[] { gameResultsPanel, gameStatsPanel, playerProgressPanel };
            foreach (var tab in tabs)
            {
                ((MonoBehaviour)tab).gameObject.SetActive(false);
            }

            shownTabs = 0;
            ShowNextTab();
        }

        [UsedImplicitly]
        private void Update()
        {
            if (shownTabs < tabs.Length && tabs[shownTabs - 1].PresentationFinished())
            {
                ShowNextTab();
            }
        }

        private void ShowNextTab()
        {
            ((MonoBehaviour)tabs[shownTabs++]).gameObject.SetActive(true);
        }

        [UsedImplicitly]
        public void ExitToLobby()
        {
            Client.ClientController.ExitToMenu();
        }
    }
}
