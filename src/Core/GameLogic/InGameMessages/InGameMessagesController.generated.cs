/*
 * Moves an opaque byte array from server to clients over two RPCs: CallTargetSendMessage sends it
 * to one connection, and CallRpcSendMessage sends it to the clients observing this object. The
 * static constructor registers each invoke handler under its id, and on the client that handler
 * reads the array back and hands it to TargetSendMessage or RpcSendMessage. Sending works only
 * while the server is active and receiving only while a client is active; otherwise an error is
 * logged and nothing happens.
 */
namespace Core.GameLogic.InGameMessages {
    using UnityEngine;
    using UnityEngine.Networking;


    public partial class InGameMessagesController
    {
        /// <summary>
        /// Ids set in the static constructor; sender and receiver match handlers by them.
        /// </summary>
        static int kTargetRpcTargetSendMessage;
        static int kRpcRpcSendMessage;

        protected static void InvokeRpcTargetSendMessage(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetSendMessage called on server.");
                return;
            }
            ((InGameMessagesController)obj).TargetSendMessage(ClientScene.readyConnection, reader.ReadBytesAndSize());
        }

        protected static void InvokeRpcRpcSendMessage(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSendMessage called on server.");
                return;
            }
            ((InGameMessagesController)obj).RpcSendMessage(reader.ReadBytesAndSize());
        }

        public void CallTargetSendMessage(NetworkConnection target, byte[] data)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("TargetRPC Function TargetSendMessage called on client.");
                return;
            }

            // Header, packed RPC id, this object's network id, then the array with its length,
            // which ReadBytesAndSize reads back.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kTargetRpcTargetSendMessage);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WriteBytesFull(data);
            // Default unreliable channel: a message may be dropped or arrive out of order.
            this.SendTargetRPCInternal(target, networkWriter, Channels.DefaultUnreliable, "TargetSendMessage");
        }

        public void CallRpcSendMessage(byte[] data)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSendMessage called on client.");
                return;
            }

            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSendMessage);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WriteBytesFull(data);
            this.SendRPCInternal(networkWriter, Channels.DefaultUnreliable, "RpcSendMessage");
        }

        static InGameMessagesController()
        {
            kTargetRpcTargetSendMessage = 1873521096;
            NetworkBehaviour.RegisterRpcDelegate(typeof(InGameMessagesController), kTargetRpcTargetSendMessage, InvokeRpcTargetSendMessage);
            kRpcRpcSendMessage = 2045718731;
            NetworkBehaviour.RegisterRpcDelegate(typeof(InGameMessagesController), kRpcRpcSendMessage, InvokeRpcRpcSendMessage);
            NetworkCRC.RegisterBehaviour("InGameMessagesController", 0);
        }
    }
}
