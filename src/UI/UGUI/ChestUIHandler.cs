/*
 * Drives one chest slot. SetChest stores the ids, looks up container info and rebuilds the chest
 * graphic. Every frame, Update refreshes the timer, windows, tint and animator from the open date
 * and server time. An empty id or "Chest-Empty" skips all of this. "Chest-Timer" is special-cased:
 * a positive stored time-chest count makes it ready at once and shows a count badge. Clicks are
 * passed to onClickDelegete.
 */
using System;
using Core;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ChestUIHandler : MonoBehaviour
    {
        #region Delegates
        public delegate void OnClickDelegete(ChestUIHandler handler);
        #endregion

        #region Inspector properties
        public OnClickDelegete onClickDelegete;
        [SerializeField] protected Text timerLabel;
        [SerializeField] protected GameObject timerWindow;
        [SerializeField] protected Text moneyLabel;
        [SerializeField] protected Transform graphicPosition;
        [SerializeField] protected GameObject openNowWindow;
        [SerializeField] protected GameObject tapToOpenWindow;
        [SerializeField] protected bool updateColor;
        [SerializeField] protected Animator chestAnimator;
        [SerializeField] protected GameObject countBlock;
        [SerializeField] protected Text countText;
        [SerializeField] private GameObject getWindow;
        #endregion

        #region Public properties
        public string Id
        {
            get { return _id; }
        }

        public string CatalogItemId
        {
            get { return _catalogItemId; }
        }
        #endregion
        #region Private properties
        protected string _id;
        protected string _catalogItemId;
        private GameObject _graphicObject;
        private SolleTia.BackEnd.ChestContainerInfo containerInfo;
        /// <summary>
        /// The last count written to countText, so the text changes only when the count changes;
        /// since it starts at 0, a count of 0 never rewrites the text.
        /// </summary>
        private int lastCount = 0;
        #endregion

        #region MonoBehaviour
        private void Update()
        {
            if (string.IsNullOrEmpty(_id) || _id == "Chest-Empty")
            {
                return;
            }

            switch (_id)
            {
                case "Chest-Timer":
                    UpdateTimer();
                    UpdateWindows();
                    break;
                default:
                    UpdateTimer();
                    UpdateWindows();
                    break;
            }

            UpdateColor();
        }
        #endregion

        #region Initialization
        public void SetChest(string ID, string catalogItemId)
        {
            _id = ID;
            _catalogItemId = catalogItemId;
            // Looked up once per SetChest. A null result makes non-timer chests never ready and
            // keeps the timer window visible.
            containerInfo = PlayFabChestsCtrl.ContainerInfoWithId(Id);

            // Destroys the old graphic so that calling SetChest again doesn't stack graphics.
            if (_graphicObject)
            {
                Destroy(_graphicObject);
            }

            if (graphicPosition == null)
            {
                graphicPosition = transform;
            }

            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", _catalogItemId);
            // Prefers the catalog entry and falls back to creating the graphic from the id string.
            if (null != catalogItem)
            {
                _graphicObject = UIFactory.CreateItem(catalogItem, graphicPosition.gameObject);
            }
            else
            {
                _graphicObject = UIFactory.CreateItem(_catalogItemId, graphicPosition.gameObject);
            }

            // Refreshes at once instead of waiting a frame; it does nothing if the id is empty or
            // "Chest-Empty".
            Update();
        }

        public void ClickOn()
        {
            if (onClickDelegete != null)
            {
                onClickDelegete(this);
            }
        }

        public void PlayKnockChestSound()
        {
            // Relies on SetChest having created _graphicObject.
            var randomizedSound = _graphicObject.GetComponentInChildren<RandomizedSound>();
            if (randomizedSound != null)
                randomizedSound.PlayRandomizedSound();
        }
        #endregion

        #region Request
        public bool IsReadyForOpen()
        {
            // A timer chest with a positive stored count is ready at once and refreshes the badge.
            // Otherwise a future open date means not ready. A timer chest past its date is ready,
            // and other chests also need container info. Example: a timer chest with count 0 and a
            // date ten minutes ahead returns false.
            if (_id == "Chest-Timer")
            {
                var timeChestsCount = PlayFabChestsCtrl.TimeChestsCount;

                if (timeChestsCount > 0)
                {
                    SetChestsCountText(timeChestsCount);
                    return true;
                }
            }    
            
            if (GetTimeForOpen().Ticks > 0)
            {
                return false;
            }

            if (_id == "Chest-Timer")
            {
                return true;
            }
            
            return containerInfo != null;
        }

        public TimeSpan GetTimeForOpen()
        {
            return GetTimeForOpen(Id);
        }
        /// <summary>
        /// Positive while the open date is ahead of server time; zero or negative once it is
        /// reached.
        /// </summary>
        public static TimeSpan GetTimeForOpen(string id)
        {
            return PlayFabChestsCtrl.GetChestOpenDate(id) - PlayFabCtrl.ServerTime;
        }
        #endregion
        #region Private

        private void UpdateWindows()
        {
            if (tapToOpenWindow == null || openNowWindow == null || moneyLabel == null)
            {
                return;
            }

            // openNowWindow is always hidden. Without getWindow, tap-to-open shows for every chest
            // but the timer chest. With getWindow, the timer chest hides it and others show it
            // only while getWindow is inactive.
            openNowWindow.SetActive(false);

            if (getWindow == null)
            {
                var isTimeChest = Id == "Chest-Timer";
                tapToOpenWindow.SetActive(!isTimeChest);
                return;
            }
            
            if (Id == "Chest-Timer")
            {
                tapToOpenWindow.SetActive(false);
                return;
            }

            tapToOpenWindow.SetActive(!getWindow.activeSelf);
        }

        private void UpdateTimer()
        {
            if (timerWindow == null || timerLabel == null)
            {
                return;
            }

            var timeForOpen = GetTimeForOpen();

            // Once the date has passed, the timer and get windows are hidden and the badge is left
            // as it is; exactly zero ticks falls through to the checks below.
            if (timeForOpen.Ticks < 0)
            {
                timerWindow.SetActive(false);
                getWindow?.SetActive(false);
                return;
            }
            
            if (_id == "Chest-Timer")
            {
                var timeChestsCount = PlayFabChestsCtrl.TimeChestsCount;

                if (timeChestsCount > 0)
                {
                    SetChestsCountText(timeChestsCount);
                    getWindow?.SetActive(false);
                }
                else
                {
                    if (countBlock != null && countBlock.activeSelf)
                    {
                        countBlock.SetActive(false);
                    }
                    getWindow?.SetActive(false);
                }
            }
            else
            {
                if (countBlock != null && countBlock.activeSelf)
                {
                    countBlock.SetActive(false);
                }
                getWindow?.SetActive(false);
            }

            // The timer shows when there is no container info or the container reports that it is
            // opening.
            var showTimerWindow = containerInfo == null || containerInfo.IsOpening();

            timerWindow.SetActive(showTimerWindow);

            if (showTimerWindow)
            {
                timerLabel.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(timeForOpen, false);
            }
        }

        private void UpdateColor()
        {
            var isTimerChest = Id == "Chest-Timer";
            var readyForOpen = IsReadyForOpen();
            
            if (updateColor && _graphicObject != null)
            {
                var items = _graphicObject.GetComponentsInChildren<Image>();
                // Tints the last Image in the graphic's hierarchy, gray only for a timer chest
                // that isn't ready.
                items[items.Length - 1].color = isTimerChest && !readyForOpen ? Color.gray : Color.white;
            }

            if (chestAnimator != null)
            {
                chestAnimator.SetBool("ready", readyForOpen);
            }
        }

        public void PlayLevitationAnimation()
        {
            if (chestAnimator != null)
            {
                chestAnimator.SetBool("levitation", true);
            }
        }
        
        public void SetChestsCountText(int count)
        {
            if (countBlock != null)
            {
                // The badge follows the count on every call, even when the text is not rewritten.
                countBlock.SetActive(count > 0);
            }

            if (count == lastCount)
            {
                return;       
            }

            lastCount = count;
            
            if (countText != null)
            {
                countText.text = count.ToString();        
            }    
        }

        #endregion
    }
}
