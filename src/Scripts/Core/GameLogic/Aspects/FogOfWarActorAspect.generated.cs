/*
 * Hooks the aspect's RpcForceSynch call into the networking layer: the static constructor
 * registers a handler under a fixed id, and that handler casts the receiving behaviour to this
 * aspect and passes it the one byte the call carries.
 */
namespace Scripts.Core.GameLogic.Aspects {
    using UnityEngine.Networking;


    public partial class FogOfWarActorAspect
    {
        static int kRpcRpcForceSynch;

        protected static void InvokeRpcRpcForceSynch(NetworkBehaviour obj, NetworkReader reader)
        {
            ((FogOfWarActorAspect)obj).RpcForceSynch(reader.ReadByte());
        }

        static FogOfWarActorAspect()
        {
            kRpcRpcForceSynch = 1448428711;
            NetworkBehaviour.RegisterRpcDelegate(typeof(FogOfWarActorAspect), kRpcRpcForceSynch, InvokeRpcRpcForceSynch);
            NetworkCRC.RegisterBehaviour("FogOfWarActorAspect", 0);
        }
    }
}
