/*
 * Remembers the lobby of the match the logged-in player is in, so that after a later login the
 * client can try to rejoin it. The constructor subscribes to game-state changes, server changes,
 * login and logout. State and server changes go through UpdateServer: it saves the current lobby
 * and match type during in-game states, and clears them once the board is finished or the player
 * is logged out. Saved values are mirrored into PlayerPrefs under keys suffixed with the PlayFab
 * id, and into the user info through SetLastRoom. On login, LoadServer reads them back and, if a
 * lobby id is present, starts matchmaking in the ToLastGame state.
 */
using System;
using Core.Matchmaking;
using SolleTia.BackEnd;
using UnityEngine;

namespace Core.Network
{
    public class LastGameController
    {
        /// <summary>
        /// An empty string means nothing is saved; ClearServer uses this as its early-exit test.
        /// </summary>
        public string SavedLobbyId { get; private set; } = string.Empty;
        /// <summary>
        /// Null when nothing is saved, or when the server had no valid in-game match type at the
        /// moment of saving.
        /// </summary>
        public Matchmaking.MatchType? SavedMatchType { get; private set; }

        /// <summary>
        /// The handlers are not unsubscribed anywhere in this class, so the instance stays attached
        /// to these static events.
        /// </summary>
        public LastGameController(ServerController serverController)
        {
            GameState.onStateChanged += OnStateChange;
            PlayFabLoginCtrl.onLogOut += OnLogout;
            PlayFabCtrl.onLoadBasic += OnLogin;
            serverController.OnChangeServer += OnChangeServer;
        }

        /// <summary>
        /// Returns early when no lobby id is held, so repeated calls while logged out do not
        /// rewrite storage. Stored values are wiped only while logged in, because the PlayerPrefs
        /// keys are built from the current PlayFabId.
        /// </summary>
        public void ClearServer()
        {
            if (String.IsNullOrEmpty(SavedLobbyId))
            {
                return;
            }
            
            SavedLobbyId = String.Empty;
            SavedMatchType = null;

            if (PlayFabLoginCtrl.IsLogged)
            {
                PlayFabUserInfoCtrl.SetLastRoom(String.Empty);
                PlayerPrefs.SetString("LastServerLobbyId" + PlayFabCtrl.PlayFabId,  String.Empty);
                PlayerPrefs.SetString("LastServerMatchType" + PlayFabCtrl.PlayFabId,  String.Empty);
            }
            
            Debug.LogServer($"LastGameController: Clear");
        }

        private void OnStateChange(GameState.State newState)
        {
            UpdateServer();
        }
        
        private void OnChangeServer()
        {
            UpdateServer();
        }

        private void OnLogin()
        {
            LoadServer();
        }
        
        private void OnLogout()
        {
            ClearServer();
        }

        /// <summary>
        /// The order of checks matters: a logout or a finished board clears first. A missing match
        /// info or a non-in-game PlayFab mode then returns and leaves any saved lobby untouched.
        /// </summary>
        private void UpdateServer()
        {
            if (!PlayFabLoginCtrl.IsLogged)
            {
                ClearServer();
                return;
            }

            if (GameState.IsFinishBoardState())
            {
                ClearServer();
                return;
            }
            
            var currentMatchInfo = SharedSingletons.NetworkController.ServerController.CurrentServer?.CurrentMatchInfo;
            if (currentMatchInfo == null)
            {
                return;
            }
            
            if (!currentMatchInfo.GameMode.IsInGamePlayFabGameMode())
            {
                return;
            }

            var savedLobby = currentMatchInfo.LobbyId;
            if (GameState.AnyIngameState())
            {
                SaveServer(savedLobby);
            }
        }
        
        /// <summary>
        /// An empty lobby id is logged as an error and becomes a clear. If the id equals the saved
        /// one, the method returns early, so the match type is not re-read and nothing is written
        /// again.
        /// </summary>
        private void SaveServer(string newLobbyId)
        {
            if (String.IsNullOrEmpty(newLobbyId))
            {
                Debug.LogErrorServer("LastGameController: ClearServer - Вместо сохранения LobbyId");
                ClearServer();
                return;
            }

            if (SavedLobbyId == newLobbyId)
            {
                return;
            }
            
            SavedLobbyId = newLobbyId;
            SavedMatchType = SharedSingletons.NetworkController.ServerController.CurrentServer.HasValidInGameMatchType()
                ? SharedSingletons.NetworkController.ServerController.CurrentServer.GetMatchType() 
                : (Matchmaking.MatchType?) null;

            if (PlayFabLoginCtrl.IsLogged)
            {
                PlayFabUserInfoCtrl.SetLastRoom(SavedLobbyId);
                PlayerPrefs.SetString("LastServerLobbyId" + PlayFabCtrl.PlayFabId, SavedLobbyId);
                // A null SavedMatchType is written as an empty string, because a nullable's
                // ToString gives "" for null. LoadServer reads that back as no match type.
                PlayerPrefs.SetString("LastServerMatchType" + PlayFabCtrl.PlayFabId, SavedMatchType.ToString());
            }

            Debug.LogServer($"LastGameController: Save: {SavedLobbyId}, {SavedMatchType}");
        }


        /// <summary>
        /// Reads both values from PlayerPrefs for the current PlayFab id. A stored match type that
        /// does not parse leaves SavedMatchType null, because the exception is swallowed.
        /// </summary>
        private void LoadServer()
        {
            if (!PlayFabLoginCtrl.IsLogged)
            {
                Debug.LogErrorServer("LastGameController: Can't load saved server when not loggined!");
                SavedLobbyId = String.Empty;
                SavedMatchType = null;
                return;
            }

            SavedLobbyId = PlayerPrefs.GetString("LastServerLobbyId" + PlayFabCtrl.PlayFabId, String.Empty);

            var savedMatchType = PlayerPrefs.GetString("LastServerMatchType" + PlayFabCtrl.PlayFabId, String.Empty);
            SavedMatchType = null;
            if (!String.IsNullOrEmpty(savedMatchType))
            {
                try
                {
                    SavedMatchType = (Matchmaking.MatchType)Enum.Parse(typeof(Matchmaking.MatchType), savedMatchType);
                }
                catch
                {
                }
            }

            //Миграция со старого сохранения
            if (String.IsNullOrEmpty(SavedLobbyId))
            {
                // Reached only when PlayerPrefs held no lobby id for this player.
                SavedLobbyId = PlayFabUserInfoCtrl.GetLastRoom();
            }
            
            Debug.LogServer($"LastGameController: Load: {SavedLobbyId}: {SavedMatchType}");
            
            // Пробуем быстро присоединиться к последней комнате
            if (!String.IsNullOrEmpty(SavedLobbyId))
            {
                // Runs whenever a lobby id was found, even if SavedMatchType stayed null.
                SharedSingletons.NetworkController.MatchmakingController.StartMatchMaking(
                    Matchmake.MatchmakingController.MatchmakerState.ToLastGame);
            }
        }
    }
}
