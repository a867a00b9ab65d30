// Stand-in for UNet's NetworkIdentity (UnityEngine.Networking): a networked object's net id, asset id and which side (server, client, owner) it lives on.
using System;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        /// <summary>The prefab's id, copied into its instances: ClientScene.RegisterPrefab sets it.</summary>
        internal NetworkHash128 assetId;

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

        internal NetworkBehaviour[] Behaviours()
        {
            return GetComponents<NetworkBehaviour>();
        }

        /// <summary>For each behaviour (all of them in the initial state, else the dirty ones): its index, then what its OnSerialize wrote.</summary>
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
                if (initialState || changed)
                {
                    writer.Write((byte)i);
                    writer.WriteBytesFull(part.ToArray());
                    wrote = true;
                }
            }
            return wrote;
        }

        /// <summary>Hands each behaviour its part of what WriteState wrote, in a reader of its own.</summary>
        internal void ReadState(NetworkReader reader, bool initialState)
        {
            NetworkBehaviour[] behaviours = Behaviours();
            while (reader.Position < reader.Length)
            {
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
