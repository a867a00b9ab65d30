/*
 * A popup that asks the player to change their name once their level reaches levelToCheck, run
 * through the IManageableWindow contract. The window manager reads ShowState, which combines the
 * level check with the viewed flag in PlayFabUserNameCtrl, and then calls ShowWindow. ShowWindow
 * fills the message and saves the change-name state straight away. It also listens for the
 * settings panel closing, which in turn closes this popup. OnRedirectConfirm hides the popup and
 * opens the settings panel on its change-name tab.
 */
using System;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ChangeNameWindow : MonoBehaviour, IManageableWindow
    {
        [Header("Common settings")]
        [SerializeField] protected int levelToCheck;
        [SerializeField] protected Text messageLabel;
        
        [SerializeField, Header("Manageable Window settings")] protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;
        protected Action<IManageableWindow> onWindowClose;

        public int GetCheckedLevel() => levelToCheck;

        #region IManageableWindow implementation
        
        public string WindowId => windowId;
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;
        public Action<IManageableWindow> OnWindowClose
        {
            get => onWindowClose;
            set => onWindowClose = value;
        }
        
        public WindowShowState ShowState
        {
            get
            {
                // The stored level plus one is compared with levelToCheck. With levelToCheck 5,
                // the window qualifies from currentLevel 4 upward, but only while
                // ChangeNameWindowViewed is false.
                if (PlayFabUserInfoCtrl.currentLevel + 1 >= levelToCheck && !PlayFabUserNameCtrl.ChangeNameWindowViewed)
                {
                    return WindowShowState.ShouldBeShown;
                }

                return WindowShowState.ShouldBeNotShown;
            }
        }

        public void ShowWindow()
        {
            gameObject.SetActive(true);
            
            // OnSettingsWindowClosed removes itself the first time it runs, so each ShowWindow
            // call pairs with a single settings close.
            WindowManager.GetWindow<SettingsPanel>().OnWindowClosed += OnSettingsWindowClosed;
            
            // The displayed level uses the same plus-one offset as ShowState, so currentLevel 4 is
            // shown as 5.
            messageLabel.text = string.Format(Localization.Get("change_name_popup_text"), PlayFabUserInfoCtrl.currentLevel + 1);
            // The state is saved as soon as the popup is displayed, not when the player confirms.
            // The first argument is true and the existing change count is passed through
            // unchanged.
            PlayFabUserNameCtrl.SaveChangeNameState(true, PlayFabUserNameCtrl.ChangeNameCount);
        }


        private void OnSettingsWindowClosed()
        {
            WindowManager.GetWindow<SettingsPanel>().OnWindowClosed -= OnSettingsWindowClosed;
            // This is the path by which a settings close reaches onWindowClose, because HideWindow
            // alone does not notify the manager.
            OnPressCloseButton();
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);
        }
        #endregion IManageableWindow implementation


        #region UIControls

        public void OnPressCloseButton()
        {
            HideWindow();
            // HideWindow only deactivates the object, so this invoke is what reports the close to
            // the window manager. It is skipped when no callback was assigned.
            onWindowClose?.Invoke(this);
        }

        public void OnRedirectConfirm()
        {
            HideWindow();

            WindowManager.PopRedundantPanels(3);

            // No close callback is raised here. The manager hears of the close later, when the
            // settings window subscribed to in ShowWindow closes and runs OnSettingsWindowClosed.
            // The push callback receives the new panel object and switches it to the change-name
            // tab.
            WindowManager.PushPanel(PanelType.SettingsPanel, true, newPanel =>
            {
                var settingsPanel = newPanel.GetComponent<SettingsPanel>();

                settingsPanel.OnChangeNameTabPressed();
            });
        }

        #endregion
    }
}
