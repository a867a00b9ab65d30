/*
 * Routes the RpcReleaseCache remote call through UNet. The static constructor registers a handler
 * for NetworkObject under a fixed id, and the handler calls RpcReleaseCache on the receiving
 * behaviour.
 */
namespace Core.GameLogic.GameObjects {
    using UnityEngine.Networking;


    public partial class NetworkObject
    {
        static int kRpcRpcReleaseCache;

        /// <summary>
        /// The cast holds because the delegate is registered only for typeof(NetworkObject).
        /// </summary>
        protected static void InvokeRpcRpcReleaseCache(NetworkBehaviour obj, NetworkReader reader)
        {
            ((NetworkObject)obj).RpcReleaseCache();
        }

        static NetworkObject()
        {
            kRpcRpcReleaseCache = 1762564640;
            NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcReleaseCache, InvokeRpcRpcReleaseCache);
            NetworkCRC.RegisterBehaviour("NetworkObject", 0);
        }
    }
}
