/*
 * Drives the per-player action buttons on the result screen: add friend, report, like, and a
 * mute/unmute toggle that is confirmed through a dialog. Initialize binds the component to one
 * InGameUser, and every handler then reads that user's PlayFab id and model. Friend invites for
 * human players go through PlayFabFriendsCtrl. AI players get a timed fake success instead, and a
 * flag blocks repeat requests. Report and like both open the shared report window with a flag
 * saying whether that action was already sent, and the window's close callback records the
 * outcome.
 */
using Core.GameLogic.Data;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using System;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.GameObjects;
using static Core.SharedSingletons;
using UI.ResultScreen;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIActionButtons : MonoBehaviour
    {
        static UIActionButtons instance;

        [SerializeField]
        Button addFriendButton;
        [SerializeField]
        GameObject addFriendProgressSprite;
        [SerializeField]
        Button mutePlayerButton;
        [SerializeField]
        Button unmutePlayerButton;
        [SerializeField]
        GameObject mutePlayerProgressSprite;
        [SerializeField]
        Button likeButton;
        [SerializeField]
        Button reportButton;

        InGameUser inGameUser;
        short uniqueId;

        /// <summary>
        /// Initialize clears these two flags; after that, only the window close callbacks set them.
        /// </summary>
        bool reportSended;
        bool likeSended;
        /// <summary>
        /// Set only in the AI branch of OnTapAddFriendButton, immediately after the fake success is
        /// scheduled.
        /// </summary>
        bool fakeFriendRequestSended;

        /// <summary>
        /// Only add friend, report and like get listeners here; this class registers none for the
        /// mute and unmute buttons.
        /// </summary>
        void Awake ()
        {
            addFriendButton.onClick.AddListener (OnTapAddFriendButton);
            reportButton.onClick.AddListener (OnPressReportPlayerButton);
            likeButton.onClick.AddListener (OnPressLikePlayerButton);
        }

        /// <summary>
        /// Reads inGameUser.UniqueId first, so a null argument throws before any state changes.
        /// </summary>
        public void Initialize(InGameUser inGameUser)
        {
            uniqueId = inGameUser.UniqueId;
            this.inGameUser = inGameUser;
            addFriendProgressSprite.SetActive(false);
            // Resets state for reuse with another player, but the sent flag for the AI friend
            // request is kept.
            reportButton.interactable = likeButton.interactable = addFriendButton.interactable = true;
            reportSended = likeSended = false;
        }

        void OnTapAddFriendButton ()
        {
            // Taps are ignored when the bound user has no PlayFab id or is the local player.
            if (inGameUser?.PlayFabId == null || inGameUser?.PlayFabId == PlayFabCtrl.PlayFabId)
                return;

            // Without a model there is no username for the mute check below, so the player sees a
            // notification window instead.
            if (inGameUser?.InGameUserModel == null)
            {
                ShowCannotAddToFriendsNotification ();
                return;
            }

            // The button is swapped for a progress sprite, and every branch below restores it
            // through callBack, whatever the result.
            addFriendButton.gameObject.SetActive(false);
            addFriendProgressSprite.SetActive (true);

            Action<bool> callBack = result =>
            {
                addFriendProgressSprite.SetActive (false);
                addFriendButton.gameObject.SetActive (true);
            };

            if (inGameUser.EntityType == IngameEntityType.Player)
            {
                // A muted human player is unmuted before the invite goes out.
                if (PlayFabFriendsCtrl.IsMutedPlayer (inGameUser.InGameUserModel.UserName))
                {
                    PlayFabFriendsCtrl.MutePlayerWithName (inGameUser.InGameUserModel.UserName, false, false);
                }
                PlayFabFriendsCtrl.InviteByPlayFabId (callBack, inGameUser.PlayFabId);
            }
            else if(inGameUser.EntityType == IngameEntityType.AIPlayer)
            {
                if (fakeFriendRequestSended)
                {
                    UIAlertView.ShowNotification("playfab_error_friend_request_already_sent");
                    callBack?.Invoke(false);
                    return;
                }
                
                // Reports success after 2 seconds without a server call. The flag is set right
                // away, so a second tap during the delay already takes the "already sent" branch.
                CoroutinesController.StartSimpleTimeOffsetCoroutine(
                    () => {
                        UIAlertView.ShowNotification ("friends_screen_send_invite_success");
                        callBack?.Invoke(true);
                    },
                    2.0f
                );
                fakeFriendRequestSended = true;
            }
            else
            {
                // Any other entity type just restores the button.
                callBack?.Invoke(false);
            }
        }

        void OnPressReportPlayerButton()
        {
            if (inGameUser?.PlayFabId == PlayFabCtrl.PlayFabId)
                return;

            // The second argument true opens the window in report mode, and the like handler
            // passes false. reportSended tells the window whether a report was already made.
            UIBattleManager.Instance.Panels.ReportPlayerWindow.InitReportWindow(inGameUser, true, PlayFabFriendsCtrl.ReportType.IngameReport, reportSended, CloseReportPanelCallback);
        }

        void OnPressLikePlayerButton()
        {
            if (inGameUser?.PlayFabId == PlayFabCtrl.PlayFabId)
                return;

            UIBattleManager.Instance.Panels.ReportPlayerWindow.InitReportWindow(inGameUser, false, PlayFabFriendsCtrl.ReportType.IngameReport, likeSended, CloseLikePanelCallback);
        }

        /// <summary>
        /// Once likeSended is true it stays true, so a later close without a result cannot clear
        /// it.
        /// </summary>
        void CloseLikePanelCallback(bool panelClosedWithResult)
        {
            if (likeSended)
                return;

            likeSended = panelClosedWithResult;
        }

        void CloseReportPanelCallback (bool panelCloseWithResult)
        {
            if (reportSended)
                return;

            reportSended = panelCloseWithResult;
        }

        /// <summary>
        /// A declined dialog does nothing. On confirm, a friend is removed through
        /// RemoveFriendWithName, and any other player has their mute state flipped.
        /// </summary>
        void OnConfirmMuteAction (bool confirm)
        {
            if (confirm)
            {
                // The target state is computed before the call: a player who is muted now will be
                // unmuted.
                bool shouldMutePlayer = !PlayFabFriendsCtrl.IsMutedPlayer (inGameUser.InGameUserModel.UserName);
                mutePlayerButton.gameObject.SetActive (false);
                unmutePlayerButton.gameObject.SetActive (false);
                mutePlayerProgressSprite.SetActive (true);

                // Both mute buttons were hidden above, and this callback only hides the progress
                // sprite.
                PlayFabCtrl.CallBackWithError callback = (result, error, newFriendsAdded) =>
                {
                    mutePlayerProgressSprite.SetActive (false);
                };

                if (PlayFabFriendsCtrl.ContainsFriendWithName (inGameUser.InGameUserModel.UserName))
                {
                    PlayFabFriendsCtrl.RemoveFriendWithName (inGameUser.InGameUserModel.UserName, true, callback);
                }
                else
                {
                    PlayFabFriendsCtrl.MutePlayerWithName (inGameUser.InGameUserModel.UserName, shouldMutePlayer, true, callback);
                }
            }
        }

        /// <summary>
        /// Uses the battle manager's link window as a plain notification with just an OK button.
        /// </summary>
        private void ShowCannotAddToFriendsNotification ()
        {
            string message = "friends_screen_can_not_add_player_to_friend_list";
            UIBattleManager.Instance.Panels.LinkNotificationWindow.ShowWindow (UILinkNotificationWindow.WindowType.Notification, Localization.Get (message));
        }

        /// <summary>
        /// Chooses the dialog text: an unmute prompt for a muted player, otherwise a friend or
        /// non-friend mute prompt. The user's answer is routed to OnConfirmMuteAction.
        /// </summary>
        void OnPressMuteActionButton ()
        {
            string message;

            if (PlayFabFriendsCtrl.IsMutedPlayer (inGameUser.InGameUserModel.UserName))
            {
                message = Localization.Get ("friends_screen_unmute_action_msg");
            }
            else
            {

                message = PlayFabFriendsCtrl.ContainsFriendWithName (inGameUser.InGameUserModel.UserName) ?
                    Localization.Get ("friends_screen_mute_friend_action_msg") :
                    Localization.Get ("friends_screen_mute_action_msg");
            }
            UIBattleManager.Instance.Panels.LinkNotificationWindow.ShowWindow (UILinkNotificationWindow.WindowType.ConfirmAction, message, OnConfirmMuteAction);
        }
    }
}
