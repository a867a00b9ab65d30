/*
 * Runs the settings window, which has three tabs: general settings, linked accounts and name
 * change. SelectTab keeps exactly one tab active. OnEnable registers the panel with
 * UIPanelsHandler, hides the currency display and loads SettingsCtrl values into the toggles and
 * quality slider. OnDisable reverses both, writes the controls back and calls
 * SettingsCtrl.SaveSettings, so changes are stored only when the panel is disabled. A player
 * without a PlayFabId counts as a guest: the sign-out button is hidden and the account and name
 * tabs do not open.
 */
using System;
using Assets.Scripts.UI.RoadMap;
using JetBrains.Annotations;
using Network.Logins;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class SettingsPanel : MonoBehaviour
    {
        /// <summary>
        /// Each value maps to one label and panel pair in SelectTab.
        /// </summary>
        public enum SettingsTabType { SettingsTab, AccountsTab, ChangeNameTab}

        /// <summary>
        /// Invoked by OnTapBackButton after the window has been popped.
        /// </summary>
        public Action OnWindowClosed;
        
        [SerializeField] protected GameObject signOutButton;

        public Toggle shadowToggle;
        public Toggle fogToggle;
        public Toggle autoaimingToggle;
        public Toggle locationDetailsToggle;
        public Toggle showWeaponRangeToggle;
        public Toggle showDamageTextToggle;
        public Slider graphicsQuality;

        public Color selectedColor;
        public Color unselectedColor;
        public int selectedTabFontSize;
        public int unselectedTabFontSize;

        public Text memorySizeLabel;

        public GameObject linkAccountWindowObject;

        public GameObject settingsTabPanel;
        public GameObject accountTabPanel;
        public GameObject changeNameTabPanel;

        public Text settingsTabLabel;
        public Text accountLinkTabLabel;
        public Text changeNameTabLabel;

        void Awake()
        {
            // The general tab is the starting tab, and the link window starts hidden.
            SelectTab(SettingsTabType.SettingsTab);
            linkAccountWindowObject.SetActive(false);
        }

        [UsedImplicitly]
        void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Settings, true);
            CurrencyDisplay.Showed = false;

            // A null or empty PlayFabId means no signed-in account.
            var isGuest = string.IsNullOrEmpty(PlayFabCtrl.PlayFabId);

            if (isGuest)
            {
                // Guests are sent back to the general tab, because the other two tabs need an id.
                SelectTab(SettingsTabType.SettingsTab);
            }

            signOutButton.SetActive(!isGuest);

            memorySizeLabel.text = DeviceHelper.GetDeviceMemory() + " Mb";

            // Each control is optional; Unity's object check skips any that is not assigned or has
            // been destroyed.
            if (shadowToggle)
            {
                shadowToggle.isOn = SettingsCtrl.shadowEnabled;
            }
            if (fogToggle)
            {
                fogToggle.isOn = SettingsCtrl.fogEnabled;
            }
            if (autoaimingToggle)
            {
                autoaimingToggle.isOn = SettingsCtrl.autoAimingEnabled;
            }
            if (locationDetailsToggle)
            {
                locationDetailsToggle.isOn = SettingsCtrl.locationDetailsEnabled;
            }
            if (showWeaponRangeToggle)
            {
                showWeaponRangeToggle.isOn = SettingsCtrl.showWeaponRange;
            }
            if (showDamageTextToggle)
            {
                showDamageTextToggle.isOn = SettingsCtrl.showDamageText;
            }
            if (graphicsQuality)
            {
                graphicsQuality.value = SettingsCtrl.graphicQuality;
            }
        }

        [UsedImplicitly]
        void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Settings, false);
            CurrencyDisplay.Showed = true;

            if (shadowToggle)
            {
                SettingsCtrl.shadowEnabled = shadowToggle.isOn;
            }
            if (fogToggle)
            {
                SettingsCtrl.fogEnabled = fogToggle.isOn;
            }
            if (autoaimingToggle)
            {
                SettingsCtrl.autoAimingEnabled = autoaimingToggle.isOn;
            }
            if (locationDetailsToggle)
            {
                SettingsCtrl.locationDetailsEnabled = locationDetailsToggle.isOn;
            }
            if (showWeaponRangeToggle)
            {
                SettingsCtrl.showWeaponRange = showWeaponRangeToggle.isOn;
            }
            if (showDamageTextToggle)
            {
                SettingsCtrl.showDamageText = showDamageTextToggle.isOn;
            }
            if (graphicsQuality)
            {
                // The cast truncates toward zero, so a slider value of 2.7 would be stored as 2.
                SettingsCtrl.graphicQuality = (int)graphicsQuality.value;
            }

            SettingsCtrl.SaveSettings();
        }

        public void OnAccountTabPressed()
        {
            // Tapping the already active tab does nothing, so account info is not fetched again.
            if(!accountTabPanel.activeSelf)
            {
                if(!string.IsNullOrEmpty(PlayFabCtrl.PlayFabId))
                {
                    SelectTab(SettingsTabType.AccountsTab);
                    // True blanks the account rows while the fetch runs.
                    accountTabPanel.GetComponent<LinkAccountPanel>().InitLinkedAccountsInfo(true);
                }
            }
        }
        
        public void OnChangeNameTabPressed()
        {
            if (!changeNameTabPanel.activeSelf)
            {
                if (!string.IsNullOrEmpty(PlayFabCtrl.PlayFabId))
                {
                    SelectTab(SettingsTabType.ChangeNameTab);
                    // Initialize runs each time the tab opens, so the free or priced display
                    // follows the current change count.
                    changeNameTabPanel.GetComponent<ChangeNameTabPanel>().Initialize();
                }
            }
        }

        public void OnSettingsTabPressed()
        {
            SelectTab(SettingsTabType.SettingsTab);
        }
        
        private void SelectTab(SettingsTabType tabType)
        {
            // Each tab is set to selected or unselected, so exactly one panel is active after this
            // call.
            ConfigureTab(settingsTabLabel, settingsTabPanel, tabType == SettingsTabType.SettingsTab);
            ConfigureTab(accountLinkTabLabel, accountTabPanel, tabType == SettingsTabType.AccountsTab);
            ConfigureTab(changeNameTabLabel, changeNameTabPanel, tabType == SettingsTabType.ChangeNameTab);
        }

        private void ConfigureTab(Text tabLabel, GameObject tabPanel, bool selected)
        {
            // A null label or panel is skipped, so a missing tab leaves the others working.
            if(tabLabel != null)
            {
                tabLabel.color = selected ? selectedColor : unselectedColor;
                tabLabel.fontSize = selected ? selectedTabFontSize : unselectedTabFontSize;
            }

            if(tabPanel != null)
            {
                tabPanel.SetActive(selected);
            }
        }

        public void OnTapBackButton()
        {
            // The pop happens first, so GetLastPanelType reports the panel that is now underneath.
            WindowManager.PopCurrentPanel();

            var lastPanelType = WindowManager.GetLastPanelType();
            // When the road map is underneath, its own back handling runs; if its window is not
            // found, FakePopPanel is used for that panel type instead.
            if (lastPanelType != null && lastPanelType == PanelType.RoadmapPanel)
            {
                var roadMapPanel = WindowManager.GetWindow<RoadMapFrontendPanel>();
                if (roadMapPanel != null)
                {
                    roadMapPanel.OnPressBackButton();
                }
                else
                {
                    WindowManager.FakePopPanel(PanelType.RoadmapPanel);
                }
            }
            
            if (OnWindowClosed != null)
            {
                OnWindowClosed();
            }
        }

        public void OnTapLogOutBUtton()
        {
            // Guest-only accounts get a separate window; declining it leads to the accounts tab in
            // OnGuestOnlyConfirm.
            if (PlayFabAccountCtrl.IsGuestOnlyAccount())
            {
                NotificationViewManager.ShowGuestLogoutActionWindow(OnGuestOnlyConfirm);
            }
            else
            {
                NotificationViewManager.ShowActionWindow(Localization.Get("account_logout_confirmation_msg", true), OnSignConfirm);
            }
        }

        private void OnSignConfirm(bool confirm) 
        {
            if (confirm)
            {
                // LogOut runs only in the callback, after UserPanel has become the root.
                WindowManager.SetRootPanel(PanelType.UserPanel, false, newRootPanel =>
                {
                    PlayFabLoginCtrl.LogOut(true);
                });
            }
        }
        
        private void OnGuestOnlyConfirm(bool confirmLogout)
        {
            if (confirmLogout)
            {
                WindowManager.SetRootPanel(PanelType.UserPanel, false, newRootPanel =>
                {
                    PlayFabLoginCtrl.LogOut(true);
                });
            }
            else
            {
                // Declining logout pushes a settings panel and opens its accounts tab through
                // OnAccountTabPressed, which still opens only with a PlayFabId.
                WindowManager.PushPanel(PanelType.SettingsPanel, true, (newPanel) =>
                {
                    newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed();
                });
            }
        }
    }
}
