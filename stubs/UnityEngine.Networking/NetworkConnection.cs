// Stand-in for UNet's NetworkConnection (UnityEngine.Networking): one end of an in-process loopback link; what it sends arrives at the other end's handlers on a later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public bool isReady;

        internal NetworkConnection peer;
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers;
        /// <summary>Set once Disconnect was called: a pending connect is dropped.</summary>
        internal bool closed;
        /// <summary>Set when the owner shut down: nothing more is handed to its handlers.</summary>
        internal bool silent;
        /// <summary>The owner's own bookkeeping when the link goes down, before the Disconnect handler.</summary>
        internal Action<NetworkConnection> onLost;

        internal NetworkConnection(string address, Dictionary<short, NetworkMessageDelegate> handlers)
        {
            this.address = address;
            this.handlers = handlers;
        }

        public bool isConnected { get; internal set; }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendBytes(writer.ToArray());
        }

        /// <summary>Closes the link; both ends get MsgType.Disconnect on the next frame.</summary>
        public void Disconnect()
        {
            closed = true;
            if (!isConnected)
            {
                return;
            }
            isConnected = false;
            NetworkConnection other = peer;
            EngineLoop.NextFrame(() =>
            {
                Lost();
                if (other.isConnected)
                {
                    other.isConnected = false;
                    other.Lost();
                }
            });
        }

        /// <summary>Sends a finished message (length, type, payload) to the other end.</summary>
        internal bool SendBytes(byte[] bytes)
        {
            if (!isConnected)
            {
                return false;
            }
            NetworkConnection receiver = peer;
            EngineLoop.NextFrame(() => receiver.Receive(bytes));
            return true;
        }

        internal void Receive(byte[] bytes)
        {
            if (!isConnected)
            {
                return;
            }
            NetworkReader header = new NetworkReader(bytes);
            int length = header.ReadUInt16();
            short msgType = header.ReadInt16();
            byte[] payload = new byte[length];
            Array.Copy(bytes, 4, payload, 0, length);
            Dispatch(msgType, payload);
        }

        internal void Lost()
        {
            isReady = false;
            if (onLost != null)
            {
                onLost(this);
            }
            Dispatch(MsgType.Disconnect, new byte[0]);
        }

        internal void Dispatch(short msgType, byte[] payload)
        {
            if (silent)
            {
                return;
            }
            NetworkMessageDelegate handler;
            if (!handlers.TryGetValue(msgType, out handler))
            {
                if (msgType != MsgType.Connect && msgType != MsgType.Disconnect)
                {
                    Debug.LogError("No handler for message type " + msgType + " on connection " + connectionId);
                }
                return;
            }
            NetworkMessage message = new NetworkMessage();
            message.msgType = msgType;
            message.conn = this;
            message.reader = new NetworkReader(payload);
            handler(message);
        }
    }
}
