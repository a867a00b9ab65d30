/*
 * Creates the three network controllers once and exposes them as get-only properties. The
 * connection and matchmaking controllers are built first because the server controller's
 * constructor receives both.
 */
using Core.Helpers;
using Core.Matchmake;
using Core.Network;

namespace Core
{
    public class NetworkController
    {
        public MatchmakingController MatchmakingController { get; }
        public ConnectionControllerClient ConnectionController { get; }    
        public ServerController ServerController { get; }
        
        public NetworkController()
        {
            ConnectionController = new ConnectionControllerClient();
            MatchmakingController = new MatchmakingController();
            ServerController = new ServerController(MatchmakingController, ConnectionController);
        }
    }
}
