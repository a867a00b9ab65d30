/*
 * Builds and maintains a scoreboard of per-player stat widgets, with Team0 in a blue grid and
 * Team1 in an orange grid. Each Show removes widgets whose user is gone, creates widgets for users
 * not yet shown, sorts them and alternates their background widths. shownPlayFabIds maps a user's
 * UniqueId to its widget so that repeat calls add only newcomers. OnDisable destroys every pooled
 * widget and clears all lists, so each enable rebuilds the table from scratch.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.ResultScreen;
using Core;
using Core.GameLogic;
using Core.GameLogic.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Options
{
    public class UIStatsTable : MonoBehaviour
    {
        [SerializeField] private UIPlayerStatsHandler blueStatPrefab;
        [SerializeField] private UIPlayerStatsHandler orangeStatPrefab;
        [SerializeField] private RectTransform blueGrid;
        [SerializeField] private RectTransform orangeGrid;

        [SerializeField] public GameObject equipmentButton, statsButton;
        [SerializeField] public GameObject iconsBlock;

        /// <summary>
        /// Base background width taken from the blue prefab; rows alternate between this and this
        /// plus 66.
        /// </summary>
        private int startBackWidth;

        private bool isInitialized;

        /// <summary>
        /// The team pools own the created widgets and are destroyed in OnDisable; shownStatsWidgets
        /// holds the same widgets from both teams in display order.
        /// </summary>
        private List<UIPlayerStatsHandler>
            blueStatWidgetPool = new List<UIPlayerStatsHandler>(),
            orangeStatWidgetPool = new List<UIPlayerStatsHandler>(),
            shownStatsWidgets = new List<UIPlayerStatsHandler>();
            
        /// <summary>
        /// Keyed by the user's UniqueId (a short); used to skip users that already have a widget.
        /// </summary>
        private Dictionary<short, UIPlayerStatsHandler>
            shownPlayFabIds = new Dictionary<short, UIPlayerStatsHandler>();

        /// <summary>
        /// Records the prefab's background width, which UpdateStatsPosition uses as its base.
        /// </summary>
        private void TryInitialize() {
            startBackWidth = blueStatPrefab.BackWidth;
            if (!isInitialized)
            {
                isInitialized = true;
            }
        }

        private void OnDestroy() {
        }

        void UpdatePlayersTable()
        {
            Show();
        }

        void OnEnable() {
            // The pools are empty after each OnDisable, so the base width is read again on every
            // enable.
            if (blueStatWidgetPool.Count <= 0) {
                TryInitialize();
            }

            Show();

            // Forcing the button off makes the next toggle turn it on, so every enable ends with
            // the equipment button shown, the stats button hidden, ShowEquip(false) on each widget
            // and the icons block shown.
            equipmentButton.SetActive(false);
            ShowEquipmentOrStats();
        }

        private void OnDisable() {

            // Drops references to objects that are already destroyed before calling Destroy on the
            // rest.
            RemoveDestroyedStats(blueStatWidgetPool);
            RemoveDestroyedStats(orangeStatWidgetPool);
            RemoveDestroyedStats(shownStatsWidgets);

            for (int i = 0; i < blueStatWidgetPool.Count; i++) {
                Destroy(blueStatWidgetPool[i].gameObject);
            }
            blueStatWidgetPool.Clear();

            for (int i = 0; i < orangeStatWidgetPool.Count; i++) {
                Destroy(orangeStatWidgetPool[i].gameObject);
            }
            orangeStatWidgetPool.Clear();

            // These lists hold only widgets that the pools own, so clearing them is enough.
            shownStatsWidgets.Clear();
            shownPlayFabIds.Clear();
        }

        /// <summary>
        /// Leavers are removed before newcomers are added, and widths are set after sorting because
        /// they alternate by position within each team.
        /// </summary>
        public void Show() {
            // Find left players
            HideLeavedPlayers(shownStatsWidgets);

            ShowNewPlayers();

            UIPlayerStatsHandler.SortPlayersStats(shownStatsWidgets);
            UpdateStatsPosition();
        }

        [UsedImplicitly]
        public void ShowEquipmentOrStats() {

            RemoveDestroyedStats(shownStatsWidgets);

            // The new state is the inverse of the equipment button's current visibility, and
            // widgets get ShowEquip(true) exactly when that button becomes hidden.
            bool newstate = !equipmentButton.activeSelf;

            equipmentButton.SetActive(newstate);
            statsButton.SetActive(!newstate);

            foreach (var item in shownStatsWidgets) {
                item.ShowEquip(!newstate);
            }

            // The icons block is optional.
            if (iconsBlock != null) {
                iconsBlock.SetActive(newstate);
            }
        }

        void ShowNewPlayers()
        {
            AddNewStatsWidgets(Team.Team0, blueStatWidgetPool);
            AddNewStatsWidgets(Team.Team1, orangeStatWidgetPool);
        }

        /// <summary>
        /// A widget is dropped when its user can no longer be found or the user object is missing
        /// or destroyed. It is destroyed and unmapped, but its team pool keeps it until
        /// RemoveDestroyedStats prunes it.
        /// </summary>
        void HideLeavedPlayers(List<UIPlayerStatsHandler> shownStats)
        {
            RemoveDestroyedStats(shownStats);

            for (var i = 0; i < shownStats.Count; i++) {
                short playFabId = shownStats[i].UniqueId;
                InGameUser inGameUser = SharedSingletons.Game.InGameUsers.Get(shownStats[i].UniqueId);
                if (inGameUser == null || inGameUser.UserObject == null || inGameUser.UserObject.IsDestroyed) {
                    shownStats[i].Hide();
                    Destroy(shownStats[i].gameObject);

                    shownPlayFabIds.Remove(playFabId);
                    shownStats.RemoveAt(i);
                    // Steps back because RemoveAt shifted the next entry into index i.
                    i--;
                }
            }
        }

        /// <summary>
        /// Uses Unity's overloaded null check, so widgets destroyed elsewhere also count as null.
        /// </summary>
        static void RemoveDestroyedStats(List<UIPlayerStatsHandler> shownStats)
        {
            for (var i = 0; i < shownStats.Count; i++) {
                if (shownStats[i] == null || shownStats[i].gameObject == null) {
                    shownStats.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Counts rows per team in sorted order: a team's 1st, 3rd, ... rows get startBackWidth +
        /// 66 and its 2nd, 4th, ... rows get startBackWidth, so a base of 200 gives Team0 rows 266,
        /// 200, 266. Any team other than Team0 uses the second counter, and widgets whose user is
        /// not found keep their width and do not advance a count.
        /// </summary>
        void UpdateStatsPosition() {
            int teamAPlayersCount = 0;
            int teamBPlayersCount = 0;

            foreach (UIPlayerStatsHandler statWidget in shownStatsWidgets) {
                InGameUser user = SharedSingletons.Game.InGameUsers.Get(statWidget.UniqueId);
                if (user != null) {
                    if (user.Team == Team.Team0) {
                        if ((++teamAPlayersCount)%2 == 0) {
                            statWidget.BackWidth = startBackWidth;
                        } else {
                            statWidget.BackWidth = startBackWidth + 66;
                        }
                    } else {
                        if ((++teamBPlayersCount)%2 == 0) {
                            statWidget.BackWidth = startBackWidth;
                        } else {
                            statWidget.BackWidth = startBackWidth + 66;
                        }
                    }
                }
            }
        }

        private void AddNewStatsWidgets(Team team, List<UIPlayerStatsHandler> statsWidgetsPool)
        {
            // Gathers this team's users whose user object exists and is not destroyed; a user
            // whose check throws is skipped.
            List<InGameUser> newUsers = new List<InGameUser>();

            foreach (InGameUser user in SharedSingletons.Game.InGameUsers.Users)
            {
                try {
                    if (user.UserObject == null) continue;
                    if (user.UserObject.IsDestroyed) continue;
                    if (user.Team.Equals(team)) {
                        newUsers.Add(user);
                    }
                } catch (System.Exception) {
                }
            }

            // Counts only the widgets created in this call; Show later resets the width of every
            // found user by sorted position.
            var statsWidgetIndex = 0;
            // Every user in the list belongs to one team, so each processed row after the first
            // gets the team backing from UpdateTeamBkt.
            InGameUser previousUser = null;

            foreach (InGameUser user in newUsers)
            {
                if (user.InGameUserModel != null)
                {
                    short playFabId = user.UniqueId;
                    InGameUser model = SharedSingletons.Game.InGameUsers.Get(playFabId);

                    if (model != null)
                    {
                        if (shownPlayFabIds.ContainsKey(playFabId))
                        {
                            UpdateTeamBkt(user, previousUser, shownPlayFabIds[playFabId]);
                            previousUser = user;
                        }
                        else
                        {
                            // A user without an active user-data aspect gets no widget and stays
                            // unmapped, so it is tried again on the next Show.
                            if (user.UserObject?.GetActiveAspect<Core.GameLogic.Aspects.IUserDataAspect>() == null)
                            {
                                Core.Debug.LogErrorUI("UserData stat is null!");
                            }
                            else
                            {
                                // The pool reference decides the colour: the blue pool gets the
                                // blue prefab and grid, and any other pool gets the orange ones.
                                var isBlue = statsWidgetsPool == blueStatWidgetPool;
                                var item = Instantiate(isBlue ? blueStatPrefab : orangeStatPrefab, Vector3.zero, new Quaternion(),
                                        isBlue ? blueGrid.transform : orangeGrid.transform)
                                    .GetComponent<UIPlayerStatsHandler>();
                                statsWidgetsPool.Add(item);
                                item.Load(user);
                                shownStatsWidgets.Add(item);
                                shownPlayFabIds.Add(playFabId, item);

                                if (statsWidgetIndex%2 == 1) {
                                    item.BackWidth += 66;
                                }

                                UpdateTeamBkt(user, previousUser, item);
                                previousUser = user;
                                ++statsWidgetIndex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the team backing only when the previous row belongs to the same team; with no
        /// previous user it is hidden.
        /// </summary>
        private void UpdateTeamBkt(InGameUser currentUser, InGameUser previousUser, UIPlayerStatsHandler playerStatsWidget)
        {
            if (previousUser != null) {
                if (previousUser.Team.Equals(currentUser.Team)) {
                    playerStatsWidget.ShowTeamBkt(true, 0f);
                    return;
                }
            }

            playerStatsWidget.ShowTeamBkt(false, 0f);
        }
    }
}
