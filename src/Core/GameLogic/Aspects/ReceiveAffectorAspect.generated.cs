/*
 * Connects the two client calls of ReceiveAffectorAspect, imposing and disposing an affector, to
 * the networking layer: the static constructor registers one handler per call id, and each handler
 * reads the call's arguments from the message and invokes the matching Rpc method on the receiving
 * behaviour.
 */
namespace Core.GameLogic.Aspects {
    using UnityEngine.Networking;


    public partial class ReceiveAffectorAspect
    {
        static int kRpcRpcImposeAffector;
        static int kRpcRpcDisposeAffector;

        /// <summary>
        /// NetworkReader reads in sequence, so these reads must match the sender's write order and
        /// types exactly, or every later argument is misread.
        /// </summary>
        protected static void InvokeRpcRpcImposeAffector(NetworkBehaviour obj, NetworkReader reader)
        {
            ((ReceiveAffectorAspect)obj).RpcImposeAffector(reader.ReadInt16(), reader.ReadInt32(), reader.ReadUInt32(), reader.ReadInt32(), reader.ReadSingle());
        }

        protected static void InvokeRpcRpcDisposeAffector(NetworkBehaviour obj, NetworkReader reader)
        {
            ((ReceiveAffectorAspect)obj).RpcDisposeAffector(reader.ReadInt16(), reader.ReadInt32());
        }

        static ReceiveAffectorAspect()
        {
            kRpcRpcImposeAffector = 212883378;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ReceiveAffectorAspect), kRpcRpcImposeAffector, InvokeRpcRpcImposeAffector);
            kRpcRpcDisposeAffector = 1948516978;
            NetworkBehaviour.RegisterRpcDelegate(typeof(ReceiveAffectorAspect), kRpcRpcDisposeAffector, InvokeRpcRpcDisposeAffector);
            NetworkCRC.RegisterBehaviour("ReceiveAffectorAspect", 0);
        }
    }
}
