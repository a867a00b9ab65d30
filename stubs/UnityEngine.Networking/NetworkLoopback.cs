// Stand-in for UNet (UnityEngine.Networking), not its API: puts the in-process loopback back to nothing running, for the engine's reset between tests.
namespace UnityEngine.Networking
{
    internal static class NetworkLoopback
    {
        /// <summary>Shuts the server and every client down and forgets the client's ready state and spawned objects.</summary>
        internal static void Reset()
        {
            NetworkServer.Shutdown();
            NetworkClient.ShutdownAll();
            ClientScene.Reset();
        }
    }
}
