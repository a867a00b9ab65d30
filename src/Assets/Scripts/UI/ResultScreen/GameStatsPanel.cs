/*
 * Builds an end-of-match scoreboard from the session's game results, placing Team0 players in the
 * blue grid and everyone else in the orange grid, then sorts all created rows together. The board
 * is filled only on the first enable; each enable then resets to the stats view and passes this
 * panel's GameObject to OnPanelShow. Two buttons switch every row between the stats and equipment
 * views, and each button hides itself and shows the other. Whether the presentation is finished is
 * taken from the linked ranking panel.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Core;
using Core.GameLogic.SessionFinisher;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen {
    public class GameStatsPanel : MonoBehaviour, IFinishBoardTabPanel {
        public PlayerRankingPanel PlayerRankingPanel {
            get { return playerRankingPanel; }
        }

        /// <summary>
        /// Holds the rows from both grids in creation order; SortPlayersStats later reorders them,
        /// and both view toggles use them.
        /// </summary>
        protected List<UIPlayerStatsHandler> playersHandlers = new List<UIPlayerStatsHandler>();
        [SerializeField]
        protected GameObject playerStatsPrefab_Blue;
        [SerializeField]
        protected GameObject playerStatsPrefab_Orange;
        [SerializeField]
        protected GameObject playerStatsGrid_Blue;
        [SerializeField]
        protected GameObject playerStatsGrid_Orange;
        [SerializeField]
        protected GameObject
            showEquipButton;
        [SerializeField]
        protected GameObject
            showStatsButton;
        [SerializeField]
        protected GameObject[]
            infoIcons;
        /// <summary>
        /// Height passed to rows that show a team bracket.
        /// </summary>
        [SerializeField]
        protected float teamBracketHeight = 300;
        /// <summary>
        /// Extra back width added to every second shown row.
        /// </summary>
        [SerializeField]
        protected int statHandlerOffset = 66;
        [SerializeField]
        protected PlayerRankingPanel playerRankingPanel;

        public Action<GameObject> OnPanelShow {
            get;
            set;
        }

        protected Action<GameObject> onPresentationFinishedCallback = null;
        private bool initialized;

        private void Awake() {
            initialized = false;
        }

        private void OnEnable() {
            // Filling only once keeps a re-enable from adding a second set of rows.
            if (!initialized)
                FillStatsBoard();
            // Each enable starts in the stats view, whichever view was open before.
            OnClickShowStatsButton();
            OnPanelShow?.Invoke(gameObject);
        }

        public void OnClickShowStatsButton() {
            showEquipButton.SetActive(true);
            showStatsButton.SetActive(false);

            foreach (var obj in infoIcons) {
                obj.SetActive(true);
            }

            foreach (var tmp in playersHandlers) {
                tmp.ShowEquip(false);
            }
        }

        public void OnClickShowEquipButton() {
            showEquipButton.SetActive(false);
            showStatsButton.SetActive(true);

            foreach (var obj in infoIcons) {
                obj.SetActive(false);
            }

            foreach (var tmp in playersHandlers) {
                tmp.ShowEquip(true);
            }
        }

        private void FillStatsBoard() {
            var team0InGameUser = new List<Core.GameLogic.Data.InGameUser>();
            var team1InGameUser = new List<Core.GameLogic.Data.InGameUser>();

            foreach (var gameResult in SharedSingletons.Game.ModeData.SessionFinisher.GameResults) {
                // Any result not on Team0 goes to the orange side.
                if (gameResult.Team.Equals(Team.Team0)) {
                    team0InGameUser.Add(gameResult.InGameUser);
                } else {
                    team1InGameUser.Add(gameResult.InGameUser);
                }
            }

            AddPlayerStatsInfo(team0InGameUser, playerStatsGrid_Blue, playerStatsPrefab_Blue);
            AddPlayerStatsInfo(team1InGameUser, playerStatsGrid_Orange, playerStatsPrefab_Orange);

            // Set even if rows failed to build, because AddPlayerStatsInfo logs its exceptions
            // instead of throwing, so a failed board is not rebuilt.
            initialized = true;
            UIPlayerStatsHandler.SortPlayersStats(playersHandlers);
        }

        private void AddPlayerStatsInfo(List<Core.GameLogic.Data.InGameUser> stats, GameObject grid,
            GameObject statsPrefab) {
            try {
                // Counts only non-null entries, so skipped nulls shift neither the row names nor
                // the alternating width.
                int statsIdx = 0;
                for (int i = 0; i < stats.Count; i++) {
                    if (stats[i] != null) {
                        var go = UITools.AddChild(grid.gameObject, statsPrefab);
                        var panel = go.GetComponent<UIPlayerStatsHandler>();
                        panel.Load(stats[i]);
                        // Rows are named by shown index and user id, so the first shown row is
                        // "0-" followed by that user's UniqueId.
                        go.name = "" + statsIdx + "-" + stats[i].UniqueId;

                        // A row gets a bracket when the next entry exists and is on the same team.
                        // Because && binds tighter than ||, finish data is compared only when
                        // results exist, and otherwise the in-game users' teams decide. The last
                        // row never gets a bracket.
                        if (i < stats.Count - 1 && stats[i + 1] != null) {
                            if (SharedSingletons.Game.ModeData.SessionFinisher
                                    .HasGameResults &&
                                SharedSingletons.Game.ModeData.SessionFinisher
                                    .GetFinishGameData(stats[i].UniqueId).Team ==
                                SharedSingletons.Game.ModeData.SessionFinisher
                                    .GetFinishGameData(stats[i + 1].UniqueId).Team ||
                                SharedSingletons.Game.InGameUsers.Get(stats[i].UniqueId).Team ==
                                SharedSingletons.Game.InGameUsers.Get(stats[i + 1].UniqueId).Team) {
                                panel.ShowTeamBkt(true, teamBracketHeight);
                            }
                        }

                        playersHandlers.Add(panel);

                        // make odd elements longer
                        if (statsIdx % 2 == 1) {
                            panel.BackWidth += statHandlerOffset;
                        }

                        statsIdx++;
                    }
                }
            } catch (Exception e) {
                Core.Debug.LogError(e);
            }
        }

        public FinishBoardTabType GetPanelTabType() {
            return FinishBoardTabType.GameStatisticsTab;
        }

        public bool PresentationFinished() {
            // Finishing depends on the ranking panel, so this tab has no timer of its own.
            return playerRankingPanel.PresentationFinished;
        }

        public bool IsAvaialble() {
            return true;
        }

        public bool CouldBeInterrupted() {
            return true;
        }

        public bool ShouldBeAutoPresented() {
            return true;
        }

        public void OnDismissTabPanel() {

        }

        public Action<GameObject> OnPresentationFinished {
            get { return onPresentationFinishedCallback; }
            set { onPresentationFinishedCallback = value; }
        }
    }
}
