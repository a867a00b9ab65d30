/*
 * Wires the RpcCurrentHealth client RPC into the networking layer. The static constructor
 * registers a handler under a fixed id. CallRpcCurrentHealth packs and sends the call from the
 * server. InvokeRpcRpcCurrentHealth unpacks it on the client and passes the float to
 * RpcCurrentHealth, which sets CurrentHealth.
 */
namespace Core.GameLogic.Aspects {
    using UnityEngine;
    using UnityEngine.Networking;


    public partial class HealthAspect
    {
        static int kRpcRpcCurrentHealth;

        private void UNetVersion()
        {
        }

        protected static void InvokeRpcRpcCurrentHealth(NetworkBehaviour obj, NetworkReader reader)
        {
            // The handler only runs where a network client is active; otherwise it logs the error
            // and drops the call without touching health.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCurrentHealth called on server.");
                return;
            }
            ((HealthAspect)obj).RpcCurrentHealth(reader.ReadSingle());
        }

        public void CallRpcCurrentHealth(float currentSetHealth)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcCurrentHealth called on client.");
                return;
            }

            // The write order (two short header values, the packed RPC id, the net id, then the
            // float) must stay as it is, because the receiving handler reads only the final float.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcCurrentHealth);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(currentSetHealth);
            this.SendRPCInternal(networkWriter, 0, "RpcCurrentHealth");
        }

        static HealthAspect()
        {
            kRpcRpcCurrentHealth = 146656843;
            NetworkBehaviour.RegisterRpcDelegate(typeof(HealthAspect), kRpcRpcCurrentHealth, InvokeRpcRpcCurrentHealth);
            NetworkCRC.RegisterBehaviour("HealthAspect", 0);
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool dirty = false;
            // This class serializes no fields of its own, so dirty reflects only what the base
            // class wrote.
            dirty |= base.OnSerialize(writer, forceAll);

            return dirty;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
