// Stand-in for UNet's NetworkServer (UnityEngine.Networking): the server's spawned objects; spawn, destroy, dirty state and commands sent to the clients.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public static partial class NetworkServer
    {
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static readonly List<NetworkIdentity> dirtyObjects = new List<NetworkIdentity>();
        private static uint nextNetId = 1;

        /// <summary>Gives the object a net id and sends it to every ready client, which makes it from its registered prefab.</summary>
        public static void Spawn(GameObject obj)
        {
            SpawnObject(obj, null, false);
        }

        /// <summary>Spawns an object that the server made itself as an instance of the prefab with <paramref name="assetId"/>.</summary>
        public static void Spawn(GameObject obj, NetworkHash128 assetId)
        {
            obj.GetComponent<NetworkIdentity>().assetId = assetId;
            SpawnObject(obj, null, false);
        }

        public static bool SpawnWithClientAuthority(GameObject obj, NetworkHash128 assetId, NetworkConnection conn)
        {
            obj.GetComponent<NetworkIdentity>().assetId = assetId;
            return SpawnObject(obj, conn, false);
        }

        /// <summary>Spawns the object with <paramref name="conn"/>'s client as its owner (hasAuthority there).</summary>
        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn)
        {
            return SpawnObject(obj, conn, false);
        }

        /// <summary>Spawns <paramref name="player"/> as the player of <paramref name="conn"/>: owned by it and its local player.</summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            // This stub ignores playerControllerId, while UNet stores it with the player and uses
            // it to tell a connection's local players apart.
            return SpawnObject(player, conn, true);
        }

        /// <summary>Destroys the object here and on every client.</summary>
        public static void Destroy(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null && objects.Remove(identity.netId))
            {
                NetworkWriter writer = new NetworkWriter();
                writer.StartMessage(MsgType.ObjectDestroy);
                writer.Write(identity.netId);
                writer.FinishMessage();
                SendToReady(writer.ToArray());
            }
            Object.Destroy(obj);
        }

        internal static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (NetworkIdentity identity in objects.Values.ToArray())
            {
                if (identity != null && identity.isPlayer && identity.connectionToClient == conn)
                {
                    Destroy(identity.gameObject);
                }
            }
        }

        private static bool SpawnObject(GameObject obj, NetworkConnection owner, bool player)
        {
            if (!active)
            {
                Debug.LogError("Cannot spawn " + obj.name + ": the server is not listening");
                return false;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null || (!identity.assetId.IsValid() && identity.sceneId == 0))
            {
                Debug.LogError("Cannot spawn " + obj.name + ": it is no scene object and no instance of a prefab registered with ClientScene.RegisterPrefab");
                return false;
            }
            identity.netId = new NetworkInstanceId(nextNetId++);
            identity.isServer = true;
            identity.hasAuthority = owner == null;
            identity.connectionToClient = owner;
            identity.isPlayer = player;
            objects[identity.netId] = identity;
            foreach (NetworkBehaviour behaviour in identity.Behaviours())
            {
                behaviour.OnStartServer();
            }
            // Every ready connection gets the spawn. UNet sends it only to the object's observers,
            // so visibility checks have no effect in this stub.
            foreach (NetworkConnection conn in connectionList)
            {
                if (conn.isReady)
                {
                    SendSpawn(identity, conn);
                }
            }
            return true;
        }

        /// <summary>
        /// Net id, asset id (a scene object: its scene id), position, rotation, whether the receiver owns it and whether it
        /// is the receiver's player, then every behaviour's initial state.
        /// </summary>
        private static void SendSpawn(NetworkIdentity identity, NetworkConnection conn)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.StartMessage(identity.sceneId != 0 ? MsgType.ObjectSpawnScene : MsgType.ObjectSpawn);
            writer.Write(identity.netId);
            if (identity.sceneId != 0)
            {
                writer.WritePackedUInt32(identity.sceneId);
            }
            else
            {
                writer.Write(identity.assetId);
            }
            writer.Write(identity.transform.position);
            writer.Write(identity.transform.rotation);
            bool owned = identity.connectionToClient == conn;
            writer.Write(owned);
            writer.Write(owned && identity.isPlayer);
            identity.WriteState(writer, true);
            writer.FinishMessage();
            conn.SendBytes(writer.ToArray());
        }

        internal static void SendToReady(byte[] message)
        {
            foreach (NetworkConnection conn in connectionList)
            {
                if (conn.isReady)
                {
                    conn.SendBytes(message);
                }
            }
        }

        /// <summary>Sends the object's dirty behaviours on the next frame (once, however often it is marked before).</summary>
        internal static void MarkDirty(NetworkIdentity identity)
        {
            // UNet sends dirty state from its server update, paced by each behaviour's send
            // interval. This stub sends it on the next frame, whatever the interval.
            if (!dirtyObjects.Contains(identity))
            {
                dirtyObjects.Add(identity);
                EngineLoop.NextFrame(SendDirtyObjects);
            }
        }

        private static void SendDirtyObjects()
        {
            NetworkIdentity[] due = dirtyObjects.ToArray();
            dirtyObjects.Clear();
            foreach (NetworkIdentity identity in due)
            {
                if (identity == null || !objects.ContainsKey(identity.netId))
                {
                    continue;
                }
                NetworkWriter writer = new NetworkWriter();
                writer.StartMessage(MsgType.UpdateVars);
                writer.Write(identity.netId);
                bool wrote = identity.WriteState(writer, false);
                writer.FinishMessage();
                foreach (NetworkBehaviour behaviour in identity.Behaviours())
                {
                    behaviour.ClearAllDirtyBits();
                }
                if (wrote)
                {
                    SendToReady(writer.ToArray());
                }
            }
        }

        private static void RegisterSystemHandlers(Dictionary<short, NetworkMessageDelegate> table)
        {
            table[MsgType.Ready] = OnReady;
            table[MsgType.Command] = OnCommand;
        }

        private static void ClearObjects()
        {
            objects.Clear();
            dirtyObjects.Clear();
        }

        /// <summary>
        /// Unlike UNet, this stub sends no ObjectSpawnFinished messages before and after these
        /// spawns.
        /// </summary>
        private static void OnReady(NetworkMessage msg)
        {
            msg.conn.isReady = true;
            foreach (NetworkIdentity identity in objects.Values.ToArray())
            {
                if (identity != null)
                {
                    SendSpawn(identity, msg.conn);
                }
            }
        }

        /// <summary>
        /// UNet warns and drops a command from a connection that does not own the object, but this
        /// stub runs the command whichever client sent it.
        /// </summary>
        private static void OnCommand(NetworkMessage msg)
        {
            int hash = (int)msg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = msg.reader.ReadNetworkId();
            NetworkIdentity identity;
            if (!objects.TryGetValue(netId, out identity) || identity == null)
            {
                Debug.LogWarning("Command " + hash + " for netId " + netId + ", which the server has not spawned");
                return;
            }
            NetworkBehaviour.InvokeCommand(identity, hash, msg.reader);
        }
    }
}
