/*
 * Lets the player pick a match type before matchmaking starts. Awake builds one handler per
 * MatchType value and subscribes to the matchmaking controller's active-state event. ShowPanel
 * refreshes the handlers and, when at most one is unlocked, makes the choice itself. A choice is
 * stored in SelectedMatchType before matchmaking is restarted. Any change in matchmaking state
 * hides the panel, and stopping clears the selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Core;
using Core.Matchmaking;

namespace UI.UGUI {
    public class MapSelectorPanel : MonoBehaviour {
        [SerializeField] private MatchTypeUIHandler handlerPrefab;

        [SerializeField] private GameObject panel;
        [SerializeField] private GameObject handlersContainer;

        private List<MatchTypeUIHandler> showedHandlers = new List<MatchTypeUIHandler>();
        /// <summary>
        /// Static, so the choice outlives this instance; it is reset to null on destroy and
        /// whenever matchmaking goes inactive.
        /// </summary>
        public static MatchType? SelectedMatchType { get; set; } = null;

        public void ShowPanel() {
            panel.SetActive(true);
            RefreshPanel();
            TryStartMatchmakingIfOneMatchTypeAvailable();
        }
        
        public void Hide() {
            panel.SetActive(false);
        }

        private void Awake() {
            SharedSingletons.NetworkController.MatchmakingController.OnChangeActive += OnMatchmakingChangeActive;
            CreateHandlers();
        }

        private void OnDestroy() {
            SharedSingletons.NetworkController.MatchmakingController.OnChangeActive -= OnMatchmakingChangeActive;
            
            handlersContainer.DestroyAllChilds();
            showedHandlers.Clear();
            SelectedMatchType = null;
        }

        private void CreateHandlers() {
            foreach (MatchType type in (MatchType[])Enum.GetValues(typeof(MatchType))) {
                MatchTypeUIHandler handler = Instantiate(handlerPrefab);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position under the container.
                handler.transform.SetParent(handlersContainer.transform, worldPositionStays: false);
                handler.Initialize(type, OnClickMap);
                showedHandlers.Add(handler);
            }

            showedHandlers.SortMatchTypeHandlers();
        }

        private void RefreshPanel() {
            foreach (MatchTypeUIHandler handler in showedHandlers) {
                handler.Refresh();
            }
        }

        private void OnMatchmakingChangeActive(bool active) {
            Hide();
            if (!active) {
                SelectedMatchType = null;
            }
        }

        private void OnClickMap(MatchType? matchType) {
            // Assigned first so the selection is already in place when the expected match data is
            // fetched and matchmaking restarts.
            SelectedMatchType = matchType;
            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.FetchSelectedMatchType();
            Client.ClientController.StartMatchmaking(reset: true);
        }

        private void TryStartMatchmakingIfOneMatchTypeAvailable() {
            // With one unlocked handler the count is 1 and it is chosen; with none, null is
            // chosen; with two or more, the player must click.
            if (showedHandlers.Count(handler => handler.IsUnlocked) <= 1) {
                MatchTypeUIHandler firstAvailableHandler = showedHandlers.FirstOrDefault(handler => handler.IsUnlocked);
                if (firstAvailableHandler != null) {
                    OnClickMap(firstAvailableHandler.MatchType);
                } else {
                    OnClickMap(null);
                }
            }
        }
    }
}
