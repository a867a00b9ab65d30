/*
 * Group-channel chat view built on ChatPanelBase, mirroring the public panel with these
 * differences: there is no chat-ban check before sending, only Text and PersonalizedMessage
 * entries are rendered, and the input is cleared after the redraw. Subscribed in Awake and
 * unsubscribed in OnDestroy.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    class RoomChatPanel : ChatPanelBase
    {
        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            PhotonChatCtrl.GroupChatChanel.onNewMessage += this.OnNewMessages;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PhotonChatCtrl.GroupChatChanel.onNewMessage -= OnNewMessages;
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

            // The first part is the message text; a second part, if present, is the extra
            // argument, otherwise an empty string.
            var splittedMessage = ConfigurePersonalizedMessage();
            PhotonChatCtrl.GroupChatChanel.SendMessage(splittedMessage[0],
                PhotonChatCtrl.Message.Type.PersonalizedMessage,
                splittedMessage.Length > 1 ? splittedMessage[1] : "");

            UpdateMessages();
            messageInput.text = "";
        }

        public void OnBack()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// New messages from muted senders are ignored; others cause a full redraw.
        /// </summary>
        private void OnNewMessages(PhotonChatCtrl.Message msg, string chanel = "")
        {
            if (PlayFabFriendsCtrl.IsMutedPlayer(msg.userName))
            {
                return;
            }
            UpdateMessages();
        }

        private void UpdateMessages()
        {
            List<PhotonChatCtrl.Message> messages = PhotonChatCtrl.GroupChatChanel.chanelMessages;

            PrepareMessagesBeforeSend(messages);

            for (int i = 0 ; i < messages.Count; i++)
            {
                // Entries of any other type, and entries from muted players, are left out of the
                // rendered list.
                if ((messages[i].type != PhotonChatCtrl.Message.Type.Text) && (messages[i].type != PhotonChatCtrl.Message.Type.PersonalizedMessage))
                {
                    continue;
                }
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
