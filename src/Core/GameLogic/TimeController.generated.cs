/*
 * Client side of one RPC: the static constructor registers InvokeRpcRpcSetPause under its id, and
 * that handler reads one boolean and passes it to RpcSetPause, logging an error instead when no
 * client is active.
 */
namespace Core.GameLogic {
    using UnityEngine;
    using UnityEngine.Networking;


    public partial class TimeController
    {
        static int kRpcRpcSetPause;

        protected static void InvokeRpcRpcSetPause(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetPause called on server.");
                return;
            }
            ((TimeController)obj).RpcSetPause(reader.ReadBoolean());
        }

        static TimeController()
        {
            kRpcRpcSetPause = 1839247017;
            NetworkBehaviour.RegisterRpcDelegate(typeof(TimeController), kRpcRpcSetPause, InvokeRpcRpcSetPause);
            NetworkCRC.RegisterBehaviour("TimeController", 0);
        }
    }
}
