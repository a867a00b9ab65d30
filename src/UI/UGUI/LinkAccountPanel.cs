/*
 * Shows which login types are linked to the current PlayFab account and runs link, unlink and
 * account-creation actions from its handler rows. InitLinkedAccountsInfo fetches account info,
 * stores it in PlayFabAccountCtrl.accountInfo and pushes it to every handler, wiring each
 * handler's onLink to OnAccountLinkAction. actionTriggeredHandler holds the row whose action is
 * pending and blocks further actions until it is cleared by SetInProgressState(false), a declined
 * confirmation or closing the creation panel. A confirmed action calls LinkAccount or
 * UnlinkAccount, and LinkActionCallback reports the outcome and refetches the info.
 */
using System;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class LinkAccountPanel : MonoBehaviour
    {
        public GameObject progressSpriteObject;
        public Text inProgressLabel;
        public GameObject accountHandlersGrid;

        /// <summary>
        /// LinkedAccountsCount and the in-progress toggling go through every entry, including rows
        /// hidden after the fetch.
        /// </summary>
        public LinkedAccountUIHandler[] linkedAccountHandlers;

        /// <summary>
        /// Null means no action is pending; otherwise it is the row that a link, unlink or account
        /// creation was started from.
        /// </summary>
        private LinkedAccountUIHandler actionTriggeredHandler;

        public CreateSolleTiaAccPanel createAccPanel;

        private void Awake()
        {
            // The creation panel's callbacks are wired once, so its result and its close both come
            // back to this panel.
            createAccPanel.gameObject.SetActive(false);
            createAccPanel.onAccountCreateDelegate = OnSolleTiaAccCreate;
            createAccPanel.onCloseDelegate = OnSolleTiaAccPanelClose;
            inProgressLabel.gameObject.SetActive(false);
        }

        public void InitLinkedAccountsInfo(bool hideInfoOnUpdate)
        {
            // True blanks every row before the fetch; false keeps the current rows visible while
            // refreshing after an action.
            if(hideInfoOnUpdate)
            {
                foreach(var handler in linkedAccountHandlers)
                {
                    handler.InitWithAccountInfo(null);
                }
            }

            // With no pending row this shows the retrieve-info text.
            SetInProgressState(true);

            var getAccountInfoRequest = new GetAccountInfoRequest();
            getAccountInfoRequest.PlayFabId = PlayFabCtrl.PlayFabId;

            Action<PlayFabError> onError = (error) =>
                {
                    PlayFabErrorCtrl.onError(error);
                    SetInProgressState(false);
                };

            Action<GetAccountInfoResult> onSuccess = (getInfoResult) =>
                {
                    // Stored in the shared controller field, so code reading
                    // PlayFabAccountCtrl.accountInfo sees the fresh data.
                    PlayFabAccountCtrl.accountInfo = getInfoResult.AccountInfo;

                    SetInProgressState(false);

                    foreach(var handler in linkedAccountHandlers)
                    {
                        handler.InitWithAccountInfo(PlayFabAccountCtrl.accountInfo);
                        // onLink is reassigned on each successful fetch, so every row reports taps
                        // to this panel.
                        handler.onLink = OnAccountLinkAction;
                    
                        // hide VK Account link on another builds
                        if (handler.accountType == LinkedAccountUIHandler.LinkedAccountType.VKAccount && SettingsCtrl.CurrentBuildConfiguration() != SettingsCtrl.BuildConfiguration.RussianBuild)
                        {
                            // VK rows are hidden unless the build is the Russian configuration;
                            // guest rows below are hidden in every build.
                            handler.gameObject.SetActive(false);
                        }
                        
                        // hide guests
                        if (handler.accountType == LinkedAccountUIHandler.LinkedAccountType.GuestAccount)
                        {
                            handler.gameObject.SetActive(false);
                        }
                    }
                };

            PlayFabClientAPI.GetAccountInfo(getAccountInfoRequest, onSuccess, onError);
        }

        private void OnAccountLinkAction(LinkedAccountUIHandler handler)
        {
            // Only one action runs at a time; a second tap while one is pending only shows an info
            // message.
            if(actionTriggeredHandler != null)
            {
                NotificationViewManager.ShowInfoWindow(Localization.Get("linked_accounts_link_in_progress", true));
                return;
            }

            // This type skips the confirm window and opens the creation panel instead; its result
            // arrives in OnSolleTiaAccCreate, which reads the row stored here.
            if(handler.accountType == LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount)
            {
                if(CheckAccountActionAvailable(handler))
                {
                    actionTriggeredHandler = handler;
                    createAccPanel.gameObject.SetActive(true);
                }
                return;
            }

            // The row is stored before the confirm window opens, so OnConfirmLinkAction knows what
            // to act on.
            if(CheckAccountActionAvailable(handler))
            {
                actionTriggeredHandler = handler;

                string alertWindowMessage;

                if(!handler.isAccountLinked())
                {
                    alertWindowMessage = Localization.Get("linked_accounts_confirm_link_message", true);
                }
                else
                {
                    // A count of 1 while unlinking means this row is the only linked one, so the
                    // last-unlink warning is used.
                    if(LinkedAccountsCount() == 1)
                    {
                        alertWindowMessage = Localization.Get("linked_accounts_confirm_last_unlink_message", true);
                    }
                    else
                    {
                        alertWindowMessage = Localization.Get("linked_accounts_confirm_unlink_message", true);
                    }
                }

                NotificationViewManager.ShowActionWindow(alertWindowMessage, OnConfirmLinkAction);
            }
        }

        private void LinkActionCallback(bool result, string errorMessage, bool ignoreProcessError)
        {
            if(result)
            {
                // The rows still hold the info from before the action, so a row that reads as
                // linked here was just unlinked. Example: unlinking succeeds, the row still
                // reports linked, so the unlink message is chosen.
                var messageToDisplay = actionTriggeredHandler.isAccountLinked() ?
                    Localization.Get("settings_successful_unlink_message", true) : Localization.Get("settings_successful_link_message", true);
                
                // AccountName is read before SetInProgressState(false) clears
                // actionTriggeredHandler.
                NotificationViewManager.ShowInfoWindow(actionTriggeredHandler.AccountName() + "\n" + messageToDisplay);

                SetInProgressState(false);
                // Refetches with false so the rows stay visible while the new state loads.
                InitLinkedAccountsInfo(false);
            }
            else
            {
                // skip error in case of failed VK authorization or when it is to be ignored, report error in other cases
                if(!((actionTriggeredHandler.accountType == LinkedAccountUIHandler.LinkedAccountType.VKAccount && errorMessage == "AuthorizationFailed") || ignoreProcessError))
                {
                    // Reached for any failure except a VK one with exactly "AuthorizationFailed"
                    // or one flagged ignoreProcessError.
                    NotificationViewManager.ShowErrorWindow(errorMessage);
                }
    
                // Shown and skipped failures both release the pending action here.
                SetInProgressState(false);
            }
        }

        ////////////////////////////////
        ///
        ///     Helpers
        ///
        ////////////////////////////////

        private void OnConfirmLinkAction(bool confirm)
        {
            if(confirm)
            {
                // A confirmation that arrives after the pending action was cleared does nothing.
                if(actionTriggeredHandler == null)
                {
                    return;
                }

                SetInProgressState(true);
                if(actionTriggeredHandler.isAccountLinked())
                {
                    PlayFabAccountCtrl.UnlinkAccount(actionTriggeredHandler.accountType, LinkActionCallback);
                }
                else
                {
                    PlayFabAccountCtrl.LinkAccount(actionTriggeredHandler.accountType, LinkActionCallback);
                }
            }
            else
            {
                // Declining releases the pending action so another row can be tapped.
                actionTriggeredHandler = null;
            }
        }

        private int LinkedAccountsCount()
        {
            int linkedAccounts = 0;
            foreach(var handler in linkedAccountHandlers)
            {
                if(handler.isAccountLinked())
                {
                    linkedAccounts++;
                }
            }

            return linkedAccounts;
        }

        /// <summary>
        /// Returns whether the tapped row's action may proceed and shows the error window when it
        /// may not. For unlinked rows, Android device and Google need Android, while iOS device and
        /// Game Center need the iPhone player; SolleTia and VK are always allowed, and a type with
        /// no case leaves the result false. Linked rows may be unlinked for every type except the
        /// SolleTia account.
        /// </summary>
        private bool CheckAccountActionAvailable(LinkedAccountUIHandler handler)
        {
            bool result = false;
            string errorMessage = "";

            if(!handler.isAccountLinked())
            {
                switch(handler.accountType)
                {
                    case LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount:
                        result = Application.platform == RuntimePlatform.Android;
                        errorMessage = result ? "" : Localization.Get("linked_accounts_link_android_id_not_available", true);
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.GameCenterAccount:
                        result = Application.platform == RuntimePlatform.IPhonePlayer;
                        errorMessage = result ? "" : Localization.Get("linked_accounts_link_gamecenter_not_available", true);
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.GoogleAccount:
                        result = Application.platform == RuntimePlatform.Android;
                        errorMessage = result ? "" : Localization.Get("linked_accounts_link_google_not_available", true);
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount:
                        result = Application.platform == RuntimePlatform.IPhonePlayer;
                        errorMessage = result ? "" : Localization.Get("linked_accounts_link_ios_id_not_available", true);
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount:
                        result = true;
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.VKAccount:
                        result = true;
                        break;
                }
            }
            else
            {
                result = handler.accountType != LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount;
                // The message is set for every linked row but shown only when the result is false.
                errorMessage = Localization.Get("linked_accounts_link_solletia_not_available", true);
            }

            if(!result)
            {
                NotificationViewManager.ShowErrorWindow(errorMessage);
            }

            return result;
        }

        private void SetInProgressState(bool inProgress)
        {
            progressSpriteObject.SetActive(inProgress);
            // Clearing happens before the label text is chosen, so ending progress leaves the
            // retrieve-info text in the hidden label.
            if(inProgress == false)
            {
                actionTriggeredHandler = null;
            }
            inProgressLabel.gameObject.SetActive(inProgress);
            // With a pending row, the text follows its current state: linked means an unlink is
            // running, otherwise a link.
            inProgressLabel.text = (actionTriggeredHandler == null) ? Localization.Get("settings_retrieve_info_progress", true) :
                (actionTriggeredHandler.isAccountLinked()) ? Localization.Get("settings_unlink_in_progress", true) :
                Localization.Get("settings_link_in_progress", true);
            foreach(var handler in linkedAccountHandlers)
            {
                // Every row receives the same flag; what it does with it is up to
                // LinkedAccountUIHandler.
                handler.SetInProgressState(inProgress);
            }
        }

        private void OnSolleTiaAccPanelClose()
        {
            // Cancelling the creation panel releases the pending action without sending any
            // request.
            actionTriggeredHandler = null;
        }

        /// <summary>
        /// On success the creation panel closes and the list is refetched, as after a link. On
        /// failure the panel stays open and actionTriggeredHandler stays set, so other rows stay
        /// blocked until the panel is cancelled.
        /// </summary>
        private void OnSolleTiaAccCreate(bool result, string errorMessage)
        {
            if(result)
            {
                createAccPanel.gameObject.SetActive(false);
                NotificationViewManager.ShowInfoWindow(actionTriggeredHandler.AccountName() + "\n" + Localization.Get("settings_successful_link_message", true));
                SetInProgressState(false);
                InitLinkedAccountsInfo(false);
                
            }
            else
            {
                NotificationViewManager.ShowErrorWindow(errorMessage);
            }
        }
    }
}
