/*
 * Tries once to rejoin the last game's saved lobby, then returns the client to the menu. If a
 * server is connected after the attempt, it waits 20 real seconds first. It then stops
 * matchmaking, exits to the menu and processes tutorials. Stopping outside any in-game state
 * clears the saved last server.
 */
using System.Collections;
using Core.PlayFab;
using UI.UGUI;
using UnityEngine;

namespace Core.Matchmake.MatchmakingProcess
{
    public class ToLastGameMatchingProcess : BaseMatchingProcess
    {
        public override MatchmakingController.MatchmakerState MatchmakerState => MatchmakingController.MatchmakerState.ToLastGame;

        public ToLastGameMatchingProcess(MatchmakingController matchmaking) : base(matchmaking)
        {
        }

        protected override IEnumerator FindMatchCoroutine()
        {
            var lastLobbyId = SharedSingletons.NetworkController.ServerController.LastGameController.SavedLobbyId;


            string targetLobbyId = lastLobbyId;
            // The saved lobby is requested with EmptyServer as its game mode, and that mode is
            // copied into any resulting MatchInfo.
            PlayFabGameMode targetPlayFabGameMode = PlayFabGameMode.EmptyServer;
            if (!string.IsNullOrEmpty(targetLobbyId))
            {
                yield return MatchmakeToLobby(targetLobbyId, targetPlayFabGameMode);
            }

            // One frame passes before the server check.
            yield return null;
            if (SharedSingletons.NetworkController.ServerController.CurrentServer.HasValue)
            {
                yield return new WaitForSecondsRealtime(20);
            }

            Client.ClientController.StopMatchmaking();
            Client.ClientController.ExitToMenu();
            TutorialManager.ProcessTutorials();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // The saved server is cleared only when the game is not in an in-game state.
            if (!GameState.AnyIngameState())
            {
                SharedSingletons.NetworkController.ServerController.LastGameController.ClearServer();
            }
        }
    }
}
