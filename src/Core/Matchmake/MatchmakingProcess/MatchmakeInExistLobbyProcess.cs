/*
 * Keeps a connected client matchmade into the lobby its current server reports. Once per frame,
 * while active and connected to a server with a valid in-game match type, it runs the base lobby
 * matchmake, which does nothing if the current match already has that lobby.
 */
using System.Collections;
using Core.Network;
using UnityEngine;

namespace Core.Matchmake.MatchmakingProcess
{
    public class MatchmakeInExistLobbyProcess : BaseMatchingProcess
    {
        public override MatchmakingController.MatchmakerState MatchmakerState => MatchmakingController.MatchmakerState.MatchmakeInExistLobby;

        public MatchmakeInExistLobbyProcess(MatchmakingController matchmaking) : base(matchmaking)
        {
        }

        protected override IEnumerator FindMatchCoroutine()
        {
            while (true)
            {
                // Waiting for the end of the frame before each check limits the loop to at most
                // one pass per frame.
                yield return new WaitForEndOfFrame();
                if (!IsActive)
                {
                    continue;
                }

                if (!SharedSingletons.NetworkController.ServerController.CurrentServer.HasValue)
                {
                    continue;
                }

                if (!SharedSingletons.NetworkController.ServerController.CurrentServer.HasValidInGameMatchType())
                {
                    continue;
                }

                yield return MatchmakeInExistLobby();
            }
        }
    }
}
