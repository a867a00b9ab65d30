/*
 * Public-channel chat view built on ChatPanelBase. It listens to the public channel for its whole
 * lifetime and redraws the full message list on each new message, skipping muted senders. Sending
 * is refused when CanSendMessage fails or the player is chat-banned; otherwise the split message
 * is sent and the list is redrawn.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    class PublicChatPanel : ChatPanelBase
    {
        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            PhotonChatCtrl.publicChatChanel.onNewMessage += OnNewMessages;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PhotonChatCtrl.publicChatChanel.onNewMessage -= OnNewMessages;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            messageInput.text = "";
            UpdateMessages();
        }

        public override void OnSend()
        {
            if (!CanSendMessage())
            {
                return;
            }

            if (PlayFabBanCtrl.IsChatBanned)
            {
                // The ban length is shown in hours: ChatBanTotalDuration divided by 3600, for
                // example 7200 becomes 2.
                NotificationViewManager.ShowInfoWindow(
                    string.Format(Localization.Get("reports_chat_ban_message", true), PlayFabBanCtrl.ChatBanTotalDuration / 3600));

                return;
            }

            // The first part is sent as the message; a second part, if present, goes as the extra
            // argument, otherwise an empty string does.
            var splittedMessage = ConfigurePersonalizedMessage();
            PhotonChatCtrl.publicChatChanel.SendMessage(
                splittedMessage[0],
                PhotonChatCtrl.Message.Type.PersonalizedMessage,
                splittedMessage.Length > 1 ? splittedMessage[1] : "");
            messageInput.text = "";

            UpdateMessages();
        }

        public void OnBack()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A message from a muted sender causes no redraw; any other message redraws the whole list
        /// rather than appending.
        /// </summary>
        private void OnNewMessages(PhotonChatCtrl.Message msg, string chanel = "")
        {
            if (PlayFabFriendsCtrl.IsMutedPlayer(msg.userName))
            {
                return;
            }

            UpdateMessages();
        }

        /// <summary>
        /// Re-renders every stored channel message except those from muted players, then refreshes
        /// the layout once at the end.
        /// </summary>
        private void UpdateMessages()
        {
            List<PhotonChatCtrl.Message> messages = PhotonChatCtrl.publicChatChanel.chanelMessages;

            PrepareMessagesBeforeSend(messages);

            for (var i = 0; i < messages.Count; i++)
            {       
                if (PlayFabFriendsCtrl.IsMutedPlayer(messages[i].userName))
                {
                    continue;
                }

                InstantiateMessage(messages[i]);
            }

            RefreshLayout();
        }
    }
}
