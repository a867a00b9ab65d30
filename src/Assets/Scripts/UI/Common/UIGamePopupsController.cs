/*
 * Shows tutorial-style popups one at a time during a match. On Awake, if the show limits for the
 * current match type allow it, the controller takes the first PopupSettings entry for that match
 * type. If the player's level is no higher than that entry's MaxLevelToShow, it queues the entry's
 * popup objects and activates the first one. OnPopupClose hides the given popup and activates the
 * next; once the queue is empty, a show is counted for the match type and the shown state is
 * cleared. The game's pause state follows the queue through a coroutine. The static
 * CurrentShowedState and OnPopupsShowedStateChanged let other code react when a sequence starts
 * and ends.
 */
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Matchmaking;

using SolleTia.BackEnd;

using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UIGamePopupsController : MonoBehaviour
    {
        /// <summary>
        /// Raised by ChangeShowedState: true when a popup sequence starts, false when it drains or
        /// when the controller is destroyed while showing.
        /// </summary>
        public static System.Action<bool> OnPopupsShowedStateChanged;

        /// <summary>
        /// Static, so the value is shared by every controller instance and outlives any one of
        /// them.
        /// </summary>
        public static bool CurrentShowedState { get; private set; }

        private Queue<GameObject> popupsForShowing = new Queue<GameObject>();
        /// <summary>
        /// Handle to the pending pause update, kept so that a newer request can stop it before it
        /// applies.
        /// </summary>
        private Coroutine pauseUpdateCoroutine;

        /// <summary>
        /// Hides the closing popup first, then advances the queue; when nothing is left, this call
        /// ends the sequence.
        /// </summary>
        public void OnPopupClose(GameObject currentPopup)
        {
            currentPopup.SetActive(false);
            TryShowNextPopup();
        }

        #region Unity lifecycle
        [UsedImplicitly]
        private void Awake()
        {
            if (CanShowPopups())
            {
                TryShowPopups();
            }
        }

        [SerializeField]
        private PopupSettings[] popupSettings;

        [UsedImplicitly]
        protected void OnDestroy()
        {
            // Forces an unpause so a destroyed controller cannot leave the game paused, nor its popups shown.
            UpdatePauseValue(false);
            if (CurrentShowedState)
            {
                ChangeShowedState(false);
            }
        }
        #endregion Unity lifecycle

        private void TryShowPopups()
        {
            popupsForShowing.Clear();

            var matchType = SharedSingletons.Game.ModeData.MatchType;
            // Only the first entry with a matching MatchType is used; with no entry, nothing is
            // queued and the shown state never changes.
            var settings = popupSettings.FirstOrDefault(popupSetting => popupSetting.MatchType == matchType);
            if (settings == null)
            {
                return;
            }

            // Popups show only while the level is at most MaxLevelToShow; for example,
            // MaxLevelToShow 3 and level 4 returns here.
            if (settings.MaxLevelToShow < PlayFabUserInfoCtrl.currentLevel)
            {
                return;
            }

            foreach (var popup in settings.popups)
            {
                popupsForShowing.Enqueue(popup);
            }

            // An entry with no popups returns without raising the shown state or counting a show.
            if (popupsForShowing.Count == 0)
            {
                return;
            }

            // The shown state is raised before the first popup is activated, so listeners see true
            // while it is visible.
            ChangeShowedState(true);
            TryShowNextPopup();
        }

        private void TryShowNextPopup()
        {
            // StartCoroutine runs the coroutine up to its first yield, so it reads the queue count
            // before the dequeue below. With one popup queued, the count is 1, so the game pauses
            // after the delay; when that popup closes, the count is 0 and the game unpauses at
            // once.
            UpdatePauseValue();

            if (popupsForShowing.Count <= 0)
            {
                // A show is counted only when the queue drains here, so destroying the controller
                // mid-sequence does not count one.
                PlayFabInGamePopupsCtrl.IncrementPopupsShows(SharedSingletons.Game.ModeData.MatchType);
                ChangeShowedState(false);
                return;
            }

            var data = popupsForShowing.Dequeue();
            if (data != null)
            {
                data.SetActive(true);
            }
        }

        private bool CanShowPopups()
        {
            return PlayFabInGamePopupsCtrl.CanShowTutorialPopupsByLimits(SharedSingletons.Game.ModeData.MatchType);
        }

        /// <summary>
        /// Any pending update is stopped first so that only the latest request takes effect. A
        /// forced value applies immediately; otherwise the coroutine decides from the queue count.
        /// </summary>
        private void UpdatePauseValue(bool? forceValue = null)
        {
            if (pauseUpdateCoroutine != null)
            {
                StopCoroutine(pauseUpdateCoroutine);
            }

            if (forceValue.HasValue)
            {
                pauseUpdateCoroutine = null;
                SharedSingletons.Game?.PauseController?.RequestPauseSmart(forceValue.Value);
            }
            else
            {
                pauseUpdateCoroutine = StartCoroutine(UpdatePauseCoroutine());
            }
        }

        private IEnumerator UpdatePauseCoroutine()
        {
            // Pausing waits one second of real time, unaffected by timeScale, but unpausing is
            // requested without delay.
            bool targetPause = (popupsForShowing.Count > 0);
            if (targetPause)
            {
                // Idle delay to prevent pause/unpause flooding
                yield return new WaitForSecondsRealtime(1.0f);
            }

            SharedSingletons.Game?.PauseController?.RequestPauseSmart(targetPause);
        }

        /// <summary>
        /// The static state is set before the event fires, so handlers that read CurrentShowedState
        /// see the new value.
        /// </summary>
        private void ChangeShowedState(bool showState)
        {
            CurrentShowedState = showState;
            OnPopupsShowedStateChanged?.Invoke(showState);
        }
    }

    /// <summary>
    /// Inspector entry that ties one match type to its popup objects and to the highest player
    /// level that still sees them.
    /// </summary>
    [System.Serializable]
    public class PopupSettings 
    {
        [SerializeField]
        public MatchType MatchType;
        [SerializeField]
        public int MaxLevelToShow;
        [SerializeField]
        public GameObject[] popups;
    }
}
