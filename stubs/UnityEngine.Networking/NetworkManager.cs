// Stand-in for UNet's NetworkManager (UnityEngine.Networking): starts and stops the client (and a server) over the in-process loopback, with the hooks that the game overrides.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress;
        public int networkPort;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public GameObject playerPrefab;

        [NonSerialized] public NetworkClient client;
        [NonSerialized] private ConnectionConfig config;

        /// <summary>Held for the connection; the loopback carries every message whole, whatever it says.</summary>
        public ConnectionConfig connectionConfig
        {
            get { return config ?? (config = new ConnectionConfig()); }
        }

        /// <summary>Makes a new client, registers spawnPrefabs, connects it to networkAddress:networkPort, then calls OnStartClient.</summary>
        public NetworkClient StartClient()
        {
            foreach (GameObject prefab in spawnPrefabs)
            {
                if (prefab != null)
                {
                    ClientScene.RegisterPrefab(prefab);
                }
            }
            client = new NetworkClient();
            client.Connect(networkAddress, networkPort);
            OnStartClient(client);
            return client;
        }

        /// <summary>Drops the client: the server sees it disconnect, the client's own handlers hear nothing more.</summary>
        public void StopClient()
        {
            if (client != null)
            {
                client.Shutdown();
                client = null;
            }
        }

        public bool IsClientConnected()
        {
            return client != null && client.isConnected;
        }

        /// <summary>Listens on networkPort, routes disconnects and player requests to the hooks below, then calls OnStartServer.</summary>
        public bool StartServer()
        {
            if (!NetworkServer.Listen(networkPort))
            {
                return false;
            }
            NetworkServer.RegisterHandler(MsgType.Disconnect, msg => OnServerDisconnect(msg.conn));
            NetworkServer.RegisterHandler(MsgType.AddPlayer, msg => OnServerAddPlayer(msg.conn, msg.ReadMessage<AddPlayerMessage>().playerControllerId));
            OnStartServer();
            return true;
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnStartServer()
        {
        }

        /// <summary>Makes an instance of playerPrefab and spawns it as the connection's player.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("NetworkManager: a player was asked for, but playerPrefab is not set");
                return;
            }
            GameObject player = (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        /// <summary>Destroys the players of a client that went away.</summary>
        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
        }
    }
}
