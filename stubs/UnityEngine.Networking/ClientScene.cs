// Stand-in for UNet's ClientScene (UnityEngine.Networking): the client's spawned objects; registered prefabs, Ready, AddPlayer, and the spawn/destroy/state/RPC messages from the server.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class ClientScene
    {
        private static readonly Dictionary<NetworkHash128, GameObject> prefabs = new Dictionary<NetworkHash128, GameObject>();
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        /// <summary>The connection that Ready was called with; TargetRpcs arrive on it.</summary>
        public static NetworkConnection readyConnection { get; private set; }

        /// <summary>True from Ready until that connection goes down.</summary>
        public static bool ready { get; private set; }

        /// <summary>Lets the server spawn instances of <paramref name="prefab"/> here; its asset id comes from its name unless it has one.</summary>
        public static void RegisterPrefab(GameObject prefab)
        {
            NetworkIdentity identity = prefab.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("Prefab " + prefab.name + " has no NetworkIdentity and cannot be registered");
                return;
            }
            if (!identity.assetId.IsValid())
            {
                identity.assetId = NetworkHash128.FromName(prefab.name);
            }
            prefabs[identity.assetId] = prefab;
        }

        /// <summary>Tells the server that this client has loaded its scene: it then sends every object it has spawned.</summary>
        public static bool Ready(NetworkConnection conn)
        {
            if (ready)
            {
                Debug.LogError("ClientScene.Ready: already ready");
                return false;
            }
            if (conn == null)
            {
                Debug.LogError("ClientScene.Ready: no connection");
                return false;
            }
            ready = true;
            readyConnection = conn;
            conn.isReady = true;
            conn.Send(MsgType.Ready, new ReadyMessage());
            return true;
        }

        /// <summary>Asks the server for a player object of this client.</summary>
        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            if (!ready || readyConn == null)
            {
                Debug.LogError("ClientScene.AddPlayer: the connection is not ready");
                return false;
            }
            AddPlayerMessage message = new AddPlayerMessage();
            message.playerControllerId = playerControllerId;
            return readyConn.Send(MsgType.AddPlayer, message);
        }

        internal static void RegisterSystemHandlers(Dictionary<short, NetworkMessageDelegate> handlers)
        {
            handlers[MsgType.ObjectSpawn] = OnObjectSpawn;
            handlers[MsgType.ObjectSpawnScene] = OnObjectSpawn;
            handlers[MsgType.ObjectDestroy] = OnObjectDestroy;
            handlers[MsgType.UpdateVars] = OnUpdateVars;
            handlers[MsgType.Rpc] = OnRpc;
        }

        internal static void ConnectionLost(NetworkConnection conn)
        {
            if (conn == readyConnection)
            {
                ready = false;
                readyConnection = null;
            }
        }

        /// <summary>Forgets the ready connection and the spawned objects (a new world).</summary>
        internal static void Reset()
        {
            ready = false;
            readyConnection = null;
            objects.Clear();
        }

        private static NetworkIdentity Find(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            if (objects.TryGetValue(netId, out identity) && identity != null)
            {
                return identity;
            }
            objects.Remove(netId);
            return null;
        }

        /// <summary>
        /// Makes the object from its prefab or takes the scene's object with that scene id (or the one it already has with that net id, after a reconnect),
        /// hands each behaviour its initial state, then calls OnStartClient and the authority calls.
        /// </summary>
        private static void OnObjectSpawn(NetworkMessage msg)
        {
            NetworkReader reader = msg.reader;
            NetworkInstanceId netId = reader.ReadNetworkId();
            bool sceneObject = msg.msgType == MsgType.ObjectSpawnScene;
            uint sceneId = sceneObject ? reader.ReadPackedUInt32() : 0;
            NetworkHash128 assetId = sceneObject ? default(NetworkHash128) : reader.ReadNetworkHash128();
            Vector3 position = reader.ReadVector3();
            Quaternion rotation = reader.ReadQuaternion();
            bool authority = reader.ReadBoolean();
            bool localPlayer = reader.ReadBoolean();

            NetworkIdentity identity = Find(netId);
            bool isNew = identity == null;
            if (isNew && sceneObject)
            {
                // The scene's own object with that id, which the client's scene holds.
                identity = System.Array.Find(Object.FindObjectsOfType<NetworkIdentity>(), i => i.sceneId == sceneId && !i.isServer);
                if (identity == null)
                {
                    Debug.LogError("No scene object with scene id " + sceneId + " (netId " + netId + ")");
                    return;
                }
                identity.netId = netId;
                identity.isClient = true;
                objects[netId] = identity;
            }
            else if (isNew)
            {
                GameObject prefab;
                if (!prefabs.TryGetValue(assetId, out prefab))
                {
                    Debug.LogError("No prefab registered for asset id " + assetId + " (netId " + netId + ")");
                    return;
                }
                GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
                identity = go.GetComponent<NetworkIdentity>();
                identity.netId = netId;
                identity.isClient = true;
                objects[netId] = identity;
            }
            else
            {
                identity.transform.position = position;
                identity.transform.rotation = rotation;
            }

            bool hadAuthority = identity.hasAuthority;
            identity.isLocalPlayer = localPlayer;
            identity.connectionToServer = msg.conn;
            identity.ReadState(reader, true);
            // As the engine tells a client of its authority after the object's state (a message of its own).
            identity.hasAuthority = authority;

            NetworkBehaviour[] behaviours = identity.Behaviours();
            if (isNew)
            {
                foreach (NetworkBehaviour behaviour in behaviours)
                {
                    behaviour.OnStartClient();
                }
            }
            if (authority != hadAuthority)
            {
                foreach (NetworkBehaviour behaviour in behaviours)
                {
                    if (authority)
                    {
                        behaviour.OnStartAuthority();
                    }
                    else
                    {
                        behaviour.OnStopAuthority();
                    }
                }
            }
        }

        private static void OnObjectDestroy(NetworkMessage msg)
        {
            NetworkInstanceId netId = msg.reader.ReadNetworkId();
            NetworkIdentity identity = Find(netId);
            if (identity == null)
            {
                return;
            }
            objects.Remove(netId);
            Object.Destroy(identity.gameObject);
        }

        private static void OnUpdateVars(NetworkMessage msg)
        {
            NetworkInstanceId netId = msg.reader.ReadNetworkId();
            NetworkIdentity identity = Find(netId);
            if (identity == null)
            {
                Debug.LogWarning("State for netId " + netId + ", which this client has not spawned");
                return;
            }
            identity.ReadState(msg.reader, false);
        }

        private static void OnRpc(NetworkMessage msg)
        {
            int hash = (int)msg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = msg.reader.ReadNetworkId();
            NetworkIdentity identity = Find(netId);
            if (identity == null)
            {
                Debug.LogWarning("RPC " + hash + " for netId " + netId + ", which this client has not spawned");
                return;
            }
            NetworkBehaviour.InvokeRpc(identity, hash, msg.reader);
        }
    }
}
