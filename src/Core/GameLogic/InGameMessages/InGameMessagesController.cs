/*
 * Routes InGameMessages to clients through a single live instance of this NetworkBehaviour. The
 * static send methods serialize a message and pass the bytes either to one connection or to every
 * client. Both paths use an unreliable channel, so delivery is not guaranteed. On receipt the
 * bytes are decoded, which also runs the message's SelfLogic, and then any callback registered in
 * CallBacks for that message type is invoked.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public partial class InGameMessagesController : NetworkBehaviour
    {
        private static InGameMessagesController instance;
        /// <summary>
        /// Holds one callback per message type; a type without an entry is still decoded but
        /// reaches no callback.
        /// </summary>
        protected Dictionary<InGameMessage.MessageType, Action<InGameMessage>> CallBacks = new Dictionary<InGameMessage.MessageType, Action<InGameMessage>>();

        /// <summary>
        /// Does nothing without a live instance, and only logs for a null connection.
        /// </summary>
        public static void SendMessage(NetworkConnection targetConnection, InGameMessage message)
        {
            if (instance == null)
                return;
            
            if (targetConnection == null)
            {
                Debug.LogNetworkMessage(@"Skipp SendMessage for null connection!");
                return;
            }
            instance.CallTargetSendMessage(targetConnection, message.Serialize());
        }
        
        public static void SendMessageToAll(InGameMessage message)
        {
            if (instance == null)
                return;
            
            instance.CallRpcSendMessage(message.Serialize());
        }

        public static void Deserialize(byte[] data)
        {
            if (instance != null)
            {
                instance.DeserializeMessage(data);
            }
        }

        [UsedImplicitly]
        void Awake()
        {
            // The most recently awakened instance becomes the one used by the static methods.
            // OnDestroy clears it only if it is still this instance.
            instance = this;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        [TargetRpc(channel = Channels.DefaultUnreliable)]
        protected void TargetSendMessage(NetworkConnection target, byte[] data)
        {
            DeserializeMessage(data);
        }

        [ClientRpc(channel = Channels.DefaultUnreliable)]
        protected void RpcSendMessage(byte[] data)
        {
            DeserializeMessage(data);
        }

        protected void DeserializeMessage(byte[] data)
        {
            InGameMessage message = InGameMessage.Deserialize(data);
            
            if (message != null && CallBacks.ContainsKey(message.Type))
                instance.CallBacks[message.Type]?.Invoke(message);
        }
    }
}
