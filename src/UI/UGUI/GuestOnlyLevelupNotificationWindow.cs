/*
 * A window the window manager can queue that tells a guest-only account about a level-up and
 * offers to open account settings. ShowState checks the account type and the next level,
 * currentLevel + 1, against checkedLevels. It also looks for a PlayerPrefs key built from the
 * PlayFab id and that level. ShowWindow writes the same key, so the notice appears at most once
 * per player per level on this device. HideWindow invokes onWindowClose so the manager can move
 * on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using Core;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    public class GuestOnlyLevelupNotificationWindow : MonoBehaviour, IManageableWindow
    {
        [Header("IManageableWindow settings"), SerializeField]
        protected string windowId;
        [SerializeField]
        protected WindowShowMoment showMoment;
        [SerializeField]
        protected int windowPriority;
        [SerializeField]
        protected int maxWindowsStackSizeToShow;
        protected Action<IManageableWindow> onWindowClose;

        [SerializeField]
        protected Text notificationLabel;

        /// <summary>
        /// Levels that trigger the notice; with an empty list ShowState never returns
        /// ShouldBeShown.
        /// </summary>
        [Header("Internal"), SerializeField]
        protected List<int> checkedLevels = new List<int>();

        #region Showing logic
        public List<int> GetCheckedLevels()
        {
            return checkedLevels;
        }

        /// <summary>
        /// The result argument is ignored. The window is hidden and the manager notified first,
        /// then the settings panel is pushed and switched to its account tab in the callback once
        /// it exists.
        /// </summary>
        public void OnRedirectConfirm(bool result)
        {
            // Hide the window
            HideWindow();

            // Open account settings
            WindowManager.PushPanel(PanelType.SettingsPanel, true, (newPanel) =>
            {
                newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed();
            });
        }
        #endregion



        #region IWindowManager implementation
        public string WindowId
        {
            get
            {
                return windowId;
            }
        }

        public WindowShowMoment ShowMoment
        {
            get
            {
                return showMoment;
            }
        }

        public int WindowPriority
        {
            get
            {
                return windowPriority;
            }
        }

        public int MaxWindowsStackSizeToShow
        {
            get
            {
                return maxWindowsStackSizeToShow;
            }
        }

        public Action<IManageableWindow> OnWindowClose
        {
            get
            {
                return onWindowClose;
            }
            set
            {
                onWindowClose = value;
            }
        }

        public WindowShowState ShowState
        {
            get
            {
                if (PlayFabAccountCtrl.IsGuestOnlyAccount())
                {
                    foreach (int level in checkedLevels)
                    {
                        // The id and level are concatenated with no separator, so PlayFabId "ABC"
                        // and level 5 give "checkedGuestOnlyLvlABC5".
                        string keyString = "checkedGuestOnlyLvl" + PlayFabCtrl.PlayFabId + level.ToString();
                        // Only the entry equal to the next level matters: at currentLevel 4, an
                        // entry of 5 shows the window unless its key already exists.
                        if (PlayFabUserInfoCtrl.currentLevel + 1 == level && !PlayerPrefs.HasKey(keyString))
                        {
                            return WindowShowState.ShouldBeShown;
                        }
                    }
                }

                return WindowShowState.ShouldBeNotShown;
            }
        }

        public void ShowWindow()
        {
            gameObject.SetActive(true);
            // This key must match the format built in ShowState; the stored value is irrelevant
            // because only HasKey is checked.
            PlayerPrefs.SetInt("checkedGuestOnlyLvl" + PlayFabCtrl.PlayFabId + (PlayFabUserInfoCtrl.currentLevel + 1), 0);

            notificationLabel.text = string.Format(Localization.Get("linked_accounts_levelup_message"), PlayFabUserInfoCtrl.currentLevel + 1);
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);
            onWindowClose?.Invoke(this);
        }
        #endregion
    }
}
