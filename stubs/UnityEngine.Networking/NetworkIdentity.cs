// Stand-in for UNet's NetworkIdentity (UnityEngine.Networking): a networked object's net id, asset id and which side (server, client, owner) it lives on.
using System;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        /// <summary>The prefab's id, copied into its instances: ClientScene.RegisterPrefab sets it.</summary>
        public NetworkHash128 assetId { get; internal set; }

        /// <summary>Non-zero for an object that a scene holds: the scene's data gives it, and the server's copy of the scene the same.</summary>
        public uint sceneId { get; private set; }

        [NonSerialized] private NetworkInstanceId id;
        [NonSerialized] internal bool isServer;
        [NonSerialized] internal bool isClient;
        [NonSerialized] internal bool isLocalPlayer;
        [NonSerialized] internal bool isPlayer;
        [NonSerialized] private bool authority;
        [NonSerialized] internal NetworkConnection connectionToServer;
        [NonSerialized] internal NetworkConnection connectionToClient;

        /// <summary>Given by NetworkServer when it spawns the object, and the same on every client.</summary>
        public NetworkInstanceId netId
        {
            get { return id; }
            internal set { id = value; }
        }

        /// <summary>On a client: this client owns the object. On the server: no client owns it.</summary>
        public bool hasAuthority
        {
            get { return authority; }
            internal set { authority = value; }
        }

        /// <summary>On the server: makes <paramref name="conn"/>'s client the owner; the clients learn it when the object is next spawned to them.</summary>
        public bool AssignClientAuthority(NetworkConnection conn)
        {
            if (!isServer)
            {
                return false;
            }
            connectionToClient = conn;
            hasAuthority = false;
            return true;
        }

        public void ForceSceneId(int newSceneId)
        {
            sceneId = (uint)newSceneId;
        }

        internal NetworkBehaviour[] Behaviours()
        {
            return GetComponents<NetworkBehaviour>();
        }

        /// <summary>For each behaviour (all of them in the initial state, else the dirty ones) that wrote something: its index, then what its OnSerialize wrote.</summary>
        internal bool WriteState(NetworkWriter writer, bool initialState)
        {
            bool wrote = false;
            NetworkBehaviour[] behaviours = Behaviours();
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (!initialState && behaviours[i].syncVarDirtyBits == 0)
                {
                    continue;
                }
                NetworkWriter part = new NetworkWriter();
                bool changed = behaviours[i].OnSerialize(part, initialState);
                if (changed)
                {
                    writer.Write((byte)i);
                    writer.WriteBytesFull(part.ToArray());
                    wrote = true;
                }
            }
            return wrote;
        }

        /// <summary>Hands each behaviour its part of what WriteState wrote, in a reader of its own; behaviours that an earlier part added count.</summary>
        internal void ReadState(NetworkReader reader, bool initialState)
        {
            while (reader.Position < reader.Length)
            {
                NetworkBehaviour[] behaviours = Behaviours();
                int index = reader.ReadByte();
                byte[] part = reader.ReadBytesAndSize();
                if (index >= behaviours.Length)
                {
                    Debug.LogError("State for behaviour " + index + " of " + name + ", which has " + behaviours.Length);
                    continue;
                }
                behaviours[index].OnDeserialize(new NetworkReader(part), initialState);
            }
        }
    }
}
