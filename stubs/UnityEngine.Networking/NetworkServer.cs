// Stand-in for UNet's NetworkServer (UnityEngine.Networking): the match server's end of the in-process loopback; a test plays the server through it.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public static partial class NetworkServer
    {
        private static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        private static readonly List<NetworkConnection> connectionList = new List<NetworkConnection>();
        private static readonly ReadOnlyCollection<NetworkConnection> readOnlyConnections = connectionList.AsReadOnly();
        private static int listenPort = -1;
        private static int nextConnectionId = 1;

        public static bool active { get; private set; }

        /// <summary>The connected clients' connections on the server's side.</summary>
        public static ReadOnlyCollection<NetworkConnection> connections
        {
            get { return readOnlyConnections; }
        }

        /// <summary>Opens the port to NetworkClient.Connect of this process.</summary>
        public static bool Listen(int serverPort)
        {
            listenPort = serverPort;
            active = true;
            RegisterSystemHandlers(handlers);
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public static bool SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            foreach (NetworkConnection conn in connectionList)
            {
                if (conn.connectionId == connectionId)
                {
                    return conn.Send(msgType, msg);
                }
            }
            return false;
        }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            bool sent = true;
            foreach (NetworkConnection conn in connectionList.ToArray())
            {
                sent &= conn.Send(msgType, msg);
            }
            return sent;
        }

        /// <summary>Stops listening and drops every client (they get MsgType.Disconnect); the server's own handlers are forgotten.</summary>
        public static void Shutdown()
        {
            foreach (NetworkConnection conn in connectionList.ToArray())
            {
                conn.silent = true;
                conn.Disconnect();
            }
            connectionList.Clear();
            handlers.Clear();
            ClearObjects();
            listenPort = -1;
            active = false;
        }

        /// <summary>Takes in a client's connect: links both ends and raises MsgType.Connect on each; false when nobody listens on the port.</summary>
        internal static bool Accept(NetworkConnection clientSide, int port)
        {
            if (!active || port != listenPort)
            {
                return false;
            }
            NetworkConnection serverSide = new NetworkConnection("localhost", handlers);
            serverSide.connectionId = nextConnectionId++;
            clientSide.connectionId = serverSide.connectionId;
            serverSide.peer = clientSide;
            clientSide.peer = serverSide;
            serverSide.isConnected = true;
            clientSide.isConnected = true;
            serverSide.onLost = lost => connectionList.Remove(lost);
            connectionList.Add(serverSide);
            serverSide.Dispatch(MsgType.Connect, new byte[0]);
            clientSide.Dispatch(MsgType.Connect, new byte[0]);
            return true;
        }
    }
}
