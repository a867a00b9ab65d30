// Stand-in for UNet's NetworkClient (UnityEngine.Networking): connects through the in-process loopback to the NetworkServer listening on the port.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        private static readonly List<NetworkClient> clients = new List<NetworkClient>();

        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        private NetworkConnection conn;

        public NetworkClient()
        {
            clients.Add(this);
            ClientScene.RegisterSystemHandlers(handlers);
        }

        /// <summary>True while a client exists that has not been shut down.</summary>
        public static bool active
        {
            get { return clients.Count > 0; }
        }

        public NetworkConnection connection
        {
            get { return conn; }
        }

        public bool isConnected
        {
            get { return conn != null && conn.isConnected; }
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        /// <summary>
        /// On the next frame, reaches the server listening on <paramref name="serverPort"/> in this process:
        /// both ends then get MsgType.Connect. With no server there, this client gets MsgType.Disconnect.
        /// </summary>
        public void Connect(string serverIp, int serverPort)
        {
            NetworkConnection connecting = new NetworkConnection(serverIp, handlers);
            connecting.onLost = ClientScene.ConnectionLost;
            conn = connecting;
            EngineLoop.NextFrame(() =>
            {
                if (connecting.closed)
                {
                    return;
                }
                if (!NetworkServer.Accept(connecting, serverPort))
                {
                    connecting.closed = true;
                    connecting.Dispatch(MsgType.Disconnect, new byte[0]);
                }
            });
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return conn != null && conn.Send(msgType, msg);
        }

        public void Disconnect()
        {
            if (conn != null)
            {
                conn.Disconnect();
            }
        }

        /// <summary>The round trip of the loopback: one frame each way, in milliseconds.</summary>
        public int GetRTT()
        {
            if (!isConnected)
            {
                return 0;
            }
            return (int)Math.Round(2.0 * EngineLoop.FrameDuration * 1000.0);
        }

        /// <summary>Disconnects without telling this client's own handlers, and retires the client.</summary>
        internal void Shutdown()
        {
            if (conn != null)
            {
                conn.silent = true;
                conn.Disconnect();
            }
            clients.Remove(this);
        }

        internal static void ShutdownAll()
        {
            foreach (NetworkClient client in clients.ToArray())
            {
                client.Shutdown();
            }
        }
    }
}
