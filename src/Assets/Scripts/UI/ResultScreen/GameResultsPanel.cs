/*
 * Picks and instantiates a result panel prefab for the current match type, then runs a real-time
 * timer that marks the tab's presentation as finished. OnEnable creates the panel at most once,
 * restarts the timer and passes the panel to OnPanelShow; that panel is null if no prefab matched.
 * The finished flag is set either when the timer expires or when the tab is dismissed, and both
 * paths clear the coroutine handle.
 */
using System;
using System.Collections;
using Core;
using Core.GameLogic;
using Core.Matchmaking;
using Core.Network;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen {
    public class GameResultsPanel : MonoBehaviour, IFinishBoardTabPanel {
        [SerializeField] private PrefabForGameMode[] prefabs;
        [SerializeField] private Transform prefabsParent;
        private GameObject currentPanel;
        /// <summary>
        /// Seconds of unscaled time before the presentation counts as finished, so a Time.timeScale
        /// of zero does not hold it back.
        /// </summary>
        [SerializeField] protected float transitionDelay = 6f;

        protected bool presentationFinished = false;
        protected Coroutine finishPresentationCoroutine = null;
        protected Action<GameObject> onPresentationFinishedCallback = null;

        public Action<GameObject> OnPanelShow {
            get;
            set;
        }

        private void OnEnable() {
            CreateResultPanel();
            // Stopping any earlier timer keeps only one running, so each enable restarts the full
            // delay.
            if (finishPresentationCoroutine != null) {
                StopCoroutine(finishPresentationCoroutine);
            }

            finishPresentationCoroutine = StartCoroutine(FinishPresentationWithDelayCoroutine());
            OnPanelShow?.Invoke(currentPanel);
        }

        #region Create panel
        private void CreateResultPanel() {
            if (currentPanel != null) {
                return;
            }

            GameObject prefab = null;
            // Falls back to the server's match type when no mode data is present.
            var matchType = SharedSingletons.Game.ModeData?.MatchType ??
                             SharedSingletons.NetworkController.ServerController.CurrentServer.GetMatchType();
            // The first entry whose match type matches wins and later duplicates are ignored; with
            // no match no panel is created.
            foreach (var prefabForMode in prefabs) {
                if (prefabForMode.matchType != matchType) continue;

                prefab = prefabForMode.panelPrefab;
                break;
            }

            if (prefab == null) {
                return;
            }

            currentPanel = Instantiate(prefab, prefabsParent);
        }
        #endregion

        #region Presentation logic
        private IEnumerator FinishPresentationWithDelayCoroutine() {
            yield return new WaitForSecondsRealtime(transitionDelay);
            presentationFinished = true;
            // Clears the handle so a later enable or dismissal finds no timer to stop.
            if (finishPresentationCoroutine != null) {
                StopCoroutine(finishPresentationCoroutine);
                finishPresentationCoroutine = null;
            }
        }
        #endregion

        #region  IFinishBoardTab

        public FinishBoardTabType GetPanelTabType() {
            return FinishBoardTabType.GameResultsTab;
        }

        public Action<GameObject> OnPresentationFinished {
            get { return onPresentationFinishedCallback; }
            set { onPresentationFinishedCallback = value; }
        }

        public bool PresentationFinished() {
            return presentationFinished;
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
            // This one should be moved in background and shouldn't disappear
            presentationFinished = true;
            // Dismissal ends the presentation at once instead of waiting out the delay.
            if (finishPresentationCoroutine != null) {
                StopCoroutine(finishPresentationCoroutine);
                finishPresentationCoroutine = null;
            }
        }
        #endregion

        [Serializable]
        public struct PrefabForGameMode {
            public MatchType matchType;
            public GameObject panelPrefab;
        }
    }
}
