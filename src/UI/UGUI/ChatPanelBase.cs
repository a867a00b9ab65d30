/*
 * Base class for chat panels: subclasses implement OnSend and use the protected helpers.
 * CanSendMessage checks the input text, and ConfigurePersonalizedMessage packs that text with the
 * sender's premium and legendary flags into a filtered string array. To redraw,
 * PrepareMessagesBeforeSend rebuilds the sender-name map and destroys old message objects, then
 * InstantiateMessage creates one object per message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public abstract class ChatPanelBase : MonoBehaviour
    {
        #region Fields

        [SerializeField] protected GameObject messagePrefab;
        [SerializeField] protected GameObject messageLocalPrefab;
        [SerializeField] protected GameObject messagePos;

        [SerializeField] protected Text messageForSend;
        [SerializeField] protected OptimizeContentSizeFitter optimizedFitter;

        /// <summary>
        /// Maps each sender id to the name from that sender's message with the highest index in the
        /// last list passed to PrepareMessagesBeforeSend.
        /// </summary>
        protected Dictionary<string, string> correctNames = new Dictionary<string, string>();
        protected InputField messageInput;
        protected List<FrontendChatMessageUIHandler> messagesHandlers = new List<FrontendChatMessageUIHandler>();
        
        #endregion

        #region MonoBehaviour

        /// <summary>
        /// A missing InputField is only logged. Later reads of messageInput.text would then throw.
        /// </summary>
        protected virtual void Awake()
        {
            messageInput = GetComponentInChildren<InputField>();
            if (messageInput == null)
            {
                Debug.LogError("Don't find InputField component!");
            }
        }
        #endregion

        #region OnSend Base
        // base api
        public abstract void OnSend();

        /// <summary>
        /// Rejects null, empty and whitespace-only input, so "   " returns false.
        /// </summary>
        protected bool CanSendMessage()
        {
            return !string.IsNullOrEmpty(messageInput.text) && messageInput.text.Trim().Length > 0;
        }

        protected string[] ConfigurePersonalizedMessage()
        {
            var message = new PhotonChatCtrl.PersonalizedMessage
            {
                text = messageInput.text,
                premium = SolleTia.BackEnd.PlayFabPremiumCtrl.UserHasPremium(),
                legendary = SolleTia.BackEnd.PlayFabUserInfoCtrl.rank >= SolleTia.BackEnd.PlayFabUserInfoCtrl.MAX_RANK_FULL,
            };

            return message.ToFilteredArray();
        }

        protected void PrepareMessagesBeforeSend(List<PhotonChatCtrl.Message> messages)
        {
            correctNames.Clear();
            // Walks backwards so the first name stored per sender comes from their last message.
            // For example, [(id1, "Old"), (id1, "New")] maps id1 to "New".
            for (var i = messages.Count - 1; i >= 0; i--)
            {
                var message = messages[i];
                if (!correctNames.ContainsKey(message.userPlayFabId))
                {
                    correctNames[message.userPlayFabId] = message.userName;
                }
            }

            foreach (var messagesHandler in messagesHandlers)
            {
                Destroy(messagesHandler.gameObject);
            }
            messagesHandlers.Clear();
        }

        protected void InstantiateMessage(PhotonChatCtrl.Message message)
        {
            // Messages whose sender id matches the local PlayFab id use messageLocalPrefab.
            var isLocalMessage = message.userPlayFabId == SolleTia.BackEnd.PlayFabCtrl.PlayFabId;
            var messagePrefab = isLocalMessage ? messageLocalPrefab : this.messagePrefab;
            
            var msg = UIHelper.AddChild(messagePos, messagePrefab);
            var msgHandler = msg.GetComponent<FrontendChatMessageUIHandler>();
            messagesHandlers.Add(msgHandler);
            msgHandler.SetMessage(message, GetCorrectedName(message));
        }

        protected virtual void RefreshLayout()
        {
        }

        private string GetCorrectedName(PhotonChatCtrl.Message message)
        {
            // Falls back to the message's own name when the sender is not in the map.
            return correctNames.ContainsKey(message.userPlayFabId) ? correctNames[message.userPlayFabId] : message.userName;
        }
        #endregion
    }
}
