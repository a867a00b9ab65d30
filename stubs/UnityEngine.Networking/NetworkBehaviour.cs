// Stand-in for UNet's NetworkBehaviour (UnityEngine.Networking): the base of networked scripts; RPCs and commands by hash, dirty bits, OnSerialize/OnDeserialize.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private struct Invoker
        {
            public Type invokeClass;
            public CmdDelegate invokeFunction;
        }

        private static readonly Dictionary<int, Invoker> rpcs = new Dictionary<int, Invoker>();
        private static readonly Dictionary<int, Invoker> commands = new Dictionary<int, Invoker>();

        [NonSerialized] private uint dirtyBits;

        /// <summary>
        /// Unlike the library, which logs an error when the object has no NetworkIdentity, the
        /// properties below then quietly give false, a default net id or null.
        /// </summary>
        private NetworkIdentity Identity
        {
            get { return GetComponent<NetworkIdentity>(); }
        }

        public bool isServer
        {
            get { NetworkIdentity identity = Identity; return identity != null && identity.isServer; }
        }

        public bool isClient
        {
            get { NetworkIdentity identity = Identity; return identity != null && identity.isClient; }
        }

        public bool isLocalPlayer
        {
            get { NetworkIdentity identity = Identity; return identity != null && identity.isLocalPlayer; }
        }

        public bool hasAuthority
        {
            get { NetworkIdentity identity = Identity; return identity != null && identity.hasAuthority; }
        }

        public NetworkInstanceId netId
        {
            get { NetworkIdentity identity = Identity; return identity != null ? identity.netId : default(NetworkInstanceId); }
        }

        public NetworkConnection connectionToServer
        {
            get { NetworkIdentity identity = Identity; return identity != null ? identity.connectionToServer : null; }
        }

        public NetworkConnection connectionToClient
        {
            get { NetworkIdentity identity = Identity; return identity != null ? identity.connectionToClient : null; }
        }

        public uint syncVarDirtyBits
        {
            get { return dirtyBits; }
        }

        /// <summary>Marks state as changed; on the server the dirty behaviours go to the ready clients on the next frame.</summary>
        public void SetDirtyBit(uint dirtyBit)
        {
            dirtyBits |= dirtyBit;
            NetworkIdentity identity = Identity;
            if (identity != null && identity.isServer)
            {
                NetworkServer.MarkDirty(identity);
            }
        }

        public void ClearAllDirtyBits()
        {
            dirtyBits = 0;
        }

        /// <summary>Writes this behaviour's state (all of it when <paramref name="initialState"/>); true when something was written.</summary>
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            // The library's base OnSerialize writes a packed zero when initialState is false, and
            // its OnDeserialize reads it back; in this stub both write and read nothing.
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStartAuthority()
        {
        }

        public virtual void OnStopAuthority()
        {
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            rpcs[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            commands[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        /// <summary>Sends a ClientRpc message (header, hash, net id, arguments) that the caller wrote to every ready client.</summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc " + rpcName + " not sent: " + name + " is not spawned on the server");
                return;
            }
            // Here and in the two senders below, channelId is ignored, whereas the library sends
            // on that channel.
            writer.FinishMessage();
            NetworkServer.SendToReady(writer.ToArray());
        }

        /// <summary>Sends a TargetRpc message that the caller wrote to one client.</summary>
        protected void SendTargetRPCInternal(NetworkConnection conn, NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("TargetRpc " + rpcName + " not sent: " + name + " is not spawned on the server");
                return;
            }
            writer.FinishMessage();
            conn.SendBytes(writer.ToArray());
        }

        /// <summary>Sends a Command message (header, hash, net id, arguments) that the caller wrote to the server.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            NetworkConnection conn = connectionToServer;
            // The library also refuses a command unless the object is the local player or under
            // this client's authority; this stub only checks that it is spawned on a client with a
            // connection.
            if (!isClient || conn == null)
            {
                Debug.LogWarning("Command " + cmdName + " not sent: " + name + " is not spawned on a client");
                return;
            }
            writer.FinishMessage();
            conn.SendBytes(writer.ToArray());
        }

        internal static void InvokeRpc(NetworkIdentity identity, int hash, NetworkReader reader)
        {
            Invoke(rpcs, "RPC", identity, hash, reader);
        }

        internal static void InvokeCommand(NetworkIdentity identity, int hash, NetworkReader reader)
        {
            Invoke(commands, "Command", identity, hash, reader);
        }

        private static void Invoke(Dictionary<int, Invoker> table, string kind, NetworkIdentity identity, int hash, NetworkReader reader)
        {
            Invoker invoker;
            if (!table.TryGetValue(hash, out invoker))
            {
                Debug.LogError(kind + " hash " + hash + " is registered by no script (object " + identity.name + ", netId " + identity.netId + ")");
                return;
            }
            foreach (NetworkBehaviour behaviour in identity.Behaviours())
            {
                if (invoker.invokeClass.IsInstanceOfType(behaviour))
                {
                    invoker.invokeFunction(behaviour, reader);
                    return;
                }
            }
            Debug.LogError(kind + " hash " + hash + " is for " + invoker.invokeClass.Name + ", which object " + identity.name + " (netId " + identity.netId + ") does not have");
        }
    }
}
