/*
 * Registers four server-to-client calls of FireControlAspect under fixed ids and decodes each
 * incoming message into its matching Rpc method. Each decoder reads the fields in the order the
 * sender wrote them: two bytes (the second cast to FirePhase) for the fire phase, a byte and a
 * 16-bit count for ammo, a 32-bit net id for the target, and a bool for firing.
 */
namespace Core.GameLogic.Aspects.FireAspects {
    using UnityEngine.Networking;


    public partial class FireControlAspect
    {
        static int kRpcRpcSychFirePhase;
        static int kRpcRpcSynchAmmoCount;
        static int kRpcRpcSyncTargetNetworkId;
        static int kRpcRpcSyncIsFiring;

        protected static void InvokeRpcRpcSychFirePhase(NetworkBehaviour obj, NetworkReader reader)
        {
            ((FireControlAspect)obj).RpcSychFirePhase(reader.ReadByte(), (FirePhase)reader.ReadByte());
        }

        /// <summary>
        /// The ammo count travels as a signed 16-bit value, so only counts from -32768 to 32767
        /// pass through.
        /// </summary>
        protected static void InvokeRpcRpcSynchAmmoCount(NetworkBehaviour obj, NetworkReader reader)
        {
            ((FireControlAspect)obj).RpcSynchAmmoCount(reader.ReadByte(), reader.ReadInt16());
        }

        protected static void InvokeRpcRpcSyncTargetNetworkId(NetworkBehaviour obj, NetworkReader reader)
        {
            ((FireControlAspect)obj).RpcSyncTargetNetworkId(reader.ReadUInt32());
        }

        protected static void InvokeRpcRpcSyncIsFiring(NetworkBehaviour obj, NetworkReader reader)
        {
            ((FireControlAspect)obj).RpcSyncIsFiring(reader.ReadBoolean());
        }

        /// <summary>
        /// A static constructor runs before the class is first used, so these delegates are
        /// registered before any instance handles a message.
        /// </summary>
        static FireControlAspect()
        {
            kRpcRpcSychFirePhase = 415208981;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSychFirePhase, InvokeRpcRpcSychFirePhase);
            kRpcRpcSynchAmmoCount = 85765465;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSynchAmmoCount, InvokeRpcRpcSynchAmmoCount);
            kRpcRpcSyncTargetNetworkId = 1789985592;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSyncTargetNetworkId, InvokeRpcRpcSyncTargetNetworkId);
            kRpcRpcSyncIsFiring = 1657084253;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FireControlAspect), kRpcRpcSyncIsFiring, InvokeRpcRpcSyncIsFiring);
            NetworkCRC.RegisterBehaviour("FireControlAspect", 0);
        }
    }
}
