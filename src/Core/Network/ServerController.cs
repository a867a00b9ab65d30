/*
 * Tracks the game server the client targets and moves the client from matchmaking into the match
 * on it. Match info from MatchmakingController and ServerData from ServerDataController both land
 * in CurrentServer. CurrentServer is a nullable ServerInfo struct that is replaced whole on each
 * change. SetServer switches servers: it disconnects from the old one, points the connection at
 * the new one, sends user data and starts a per-frame coroutine. That coroutine loads the match
 * scenes and marks the client scene ready once the server allows it. Kicks, and disconnects or
 * failed reconnects during matchmaking or the finish board, clear the server through
 * SetServer(null).
 */
using System.Collections;
using Assets.Scripts.UI.Common;
using static Core.Client;
using Core.GameLogic;
using Core.GameLogic.Data;
using Core.GameLogic.Events;
using Core.Matchmake;
using Core.Matchmaking;
using Core.Network.UnityNetworkMessages;
using Core.PlayFab;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Network
{
    public class ServerController
    {
        /// <summary>
        /// Key of the singleton coroutine, so SetServer starts and later stops the same connection
        /// loop by name.
        /// </summary>
        private const string UPDATE_COROUTINE = "ServerControllerUpdate";
        
        /// <summary>
        /// Raises OnChange with fresh ServerData, which OnNewServerData merges into CurrentServer;
        /// OnKick also reads its CurrentServerData.
        /// </summary>
        private readonly ServerDataController serverDataController;

        public ServerInfo? CurrentServer { get; private set; }
        public LastGameController LastGameController { get; }

        /// <summary>
        /// Empty string, not null, when no server is set.
        /// </summary>
        public string LobbyId => CurrentServer.HasValue ? CurrentServer.Value.CurrentMatchInfo.LobbyId : "";
        
        public event System.Action OnChangeServerEndPoint;
        public event System.Action OnChangeServer;
        /// <summary>
        /// Wires every input: a started network client gets message handlers, and connection events
        /// drive user-data sending and the server-drop rules. Found matches feed SetNewMatchInfo.
        /// </summary>
        public ServerController(MatchmakingController matchmakingController, ConnectionControllerClient connectionController)
        {
            // Needs at least one CustomNetworkManager in the loaded scenes; indexing [0] on an
            // empty result throws.
            Object.FindObjectsOfType<CustomNetworkManager>()[0].OnStartNetworkClient += OnStartClient;
            connectionController.OnConnected += OnConnectedHandler;
            connectionController.OnDisconnected += OnDisconnectedHandler;
            connectionController.OnFailedRecconectTry += OnFailedRecconectTryHandler;

            matchmakingController.OnFindMatch += SetNewMatchInfo;

            serverDataController = new ServerDataController();
            serverDataController.OnChange += OnNewServerData;
            LastGameController = new LastGameController(this);
        }

        /// <summary>
        /// Steps run in a fixed order: compare, tear down the old connection, store the new value,
        /// connect and start the loop, then raise events. Passing null leaves no server and stops
        /// the loop.
        /// </summary>
        public void SetServer(ServerInfo? newServer)
        {
            // Computed before CurrentServer changes. Null to null counts as the same; null to a
            // server, or a server to one IsEqualServers rejects, does not.
            bool sameServer = newServer.HasValue ? newServer.Value.IsEqualServers(CurrentServer) : !CurrentServer.HasValue;
            
            // Teardown happens only when a server exists and the new one is null or unequal to it.
            // Re-setting an equal server keeps the live connection.
            if(CurrentServer != null && (!newServer.HasValue || !CurrentServer.Value.IsEqualServers(newServer)))
            {
                // Cleared before disconnecting so OnDisconnectedHandler and
                // OnFailedRecconectTryHandler hit their null check and return. This applies if
                // they are raised during StopAndDisconnect, and stops them from calling
                // SetServer(null) again.
                CurrentServer = null;
                if (SharedSingletons.NetworkController.ConnectionController.IsConnected)
                {
                    var leaveMessage = new UserLeaveMessage()
                    {
                        PlayFabId = PlayFabCtrl.PlayFabId
                    };
                    SharedSingletons.NetworkController.ConnectionController.CurrentConnection?.Send(110, leaveMessage);
                }
                
                SharedSingletons.NetworkController.ConnectionController.StopAndDisconnect();
            }
            
            // Stored before the calls below because SendUserDataToServer reads CurrentServer and
            // gives up with an error when it is null.
            CurrentServer = newServer;
            if (CurrentServer.HasValue)
            {
                SharedSingletons.NetworkController.ConnectionController.SetServer(CurrentServer.Value);
                ServerInfoExtensions.SendUserDataToServer();
                // Started under UPDATE_COROUTINE so the else branch of a later SetServer(null)
                // stops this same loop.
                SharedSingletons.CoroutinesController.StartSingletonCoroutine(UPDATE_COROUTINE, ServerConnectionProcess());
            }
            else
            {
                SharedSingletons.CoroutinesController.StopSingletonCoroutine(UPDATE_COROUTINE);
            }
            
            // OnChangeServerEndPoint fires only when IsEqualServers saw a different server.
            // OnChangeServer and InGameUsers are notified on every call, including match-info
            // updates on the same server.
            if (!sameServer)
                OnChangeServerEndPoint?.Invoke();
            
            OnChangeServer?.Invoke();
            SharedSingletons.Game.InGameUsers.OnChangeServer();
        }

        /// <summary>
        /// A match on another host or port only drops the current server here and returns, without
        /// storing matchInfo. The same endpoint, or no current server, gets the match info set.
        /// </summary>
        private void SetNewMatchInfo(Matchmake.MatchmakingProcess.MatchInfo matchInfo)
        {
            if(CurrentServer.HasValue && 
               (CurrentServer.Value.Host != matchInfo.Host || CurrentServer.Value.Port != matchInfo.Port))
            {
                SetServer(null);
                return;
            }
            
            // ServerInfo is a struct, so newServer is a copy; the edits reach CurrentServer only
            // through SetServer below.
            var newServer = CurrentServer ?? new ServerInfo {Host = matchInfo.Host, Port = matchInfo.Port};
            
            // EmptyMatchInfo is kept from the current server unless this match is an EmptyServer
            // one. For example, an EmptyServer match fills both fields, and a later InGame6 match
            // on the same endpoint replaces only CurrentMatchInfo.
            if (matchInfo.GameMode == PlayFabGameMode.EmptyServer)
                newServer.EmptyMatchInfo = matchInfo;
            
            newServer.CurrentMatchInfo = matchInfo;
            
            SetServer(newServer);
        }

        /// <summary>
        /// Endless loop that checks once per frame; it ends only when SetServer stops it by key.
        /// </summary>
        private IEnumerator ServerConnectionProcess()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();

                if (CurrentServer.HasValue)
                {
                    // Starts loading the scenes for the server's match type and holds this loop
                    // until they are loaded, so the steps below run only after loading finishes.
                    if (NeedLoadScene())
                    {
                        ScenesManager.LoadScene(CurrentServer.GetMatchType());
                        while (!TargetScenesIsLoaded())
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        Debug.LogServer("WELCOME TO INGAME SCENE!");
                    }
                    
                    // Runs every frame while the target scenes are loaded: builds the UI, ends any
                    // running matchmaking and marks the client scene ready when possible.
                    if (TargetScenesIsLoaded())
                    {
                        UIController.Generate();
                        
                        if (SharedSingletons.NetworkController.MatchmakingController.IsActive)
                            Client.ClientController.StopMatchmaking();

                        // Checked first so ClientScene.Ready is not called again once the client
                        // scene is ready.
                        if (!ClientScene.ready)
                        {
                            if (ReadyForIngame())
                            {
                                Debug.LogServer("Set ClientScene.Ready()!");
                                ClientScene.Ready(SharedSingletons.NetworkController.ConnectionController.CurrentConnection);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the server reports an in-game lobby with a match type, the local user is among
        /// InGameUsers and the scenes for that match type are not yet current.
        /// </summary>
        private bool NeedLoadScene()
        {
            return CurrentServer.HasValidInGameMatchType() && 
                   SharedSingletons.Game.InGameUsers.HasLocalUser &&
                   !ScenesManager.IsCurrentScenesSet(CurrentServer.GetMatchType());
        }

        /// <summary>
        /// Loaded means no load in progress, loading complete and the current scenes matching the
        /// server's match type. It is false whenever the server lacks a valid in-game match type.
        /// </summary>
        private bool TargetScenesIsLoaded()
        {
            if(!CurrentServer.HasValidInGameMatchType())
                return false;
            
            return !ScenesManager.LoadingInProgress && ScenesManager.IsLoaded && ScenesManager.IsCurrentScenesSet(CurrentServer.GetMatchType());
        }
        
        /// <summary>
        /// All four must hold: a server, its scenes loaded, a server status of InGame or Finished,
        /// and a live connection.
        /// </summary>
        private bool ReadyForIngame()
        {
            if(CurrentServer == null)
                return false;
            if(!TargetScenesIsLoaded())
                return false;
            if(!CurrentServer.ServerReadyForStartIngame())
                return false;
            if(!SharedSingletons.NetworkController.ConnectionController.IsConnected)
                return false;

            return true;
        }
        
        /// <summary>
        /// Data that arrives while no server is set is logged and dropped.
        /// </summary>
        private void OnNewServerData(ServerData newServerData)
        {
            if(!CurrentServer.HasValue)
            {
                Debug.LogErrorNetworkMessage("WTF miss CurrentServer");
                return;
            }
            
            // Copy, modify, reassign: a field of the struct inside a nullable cannot be set in
            // place.
            var newServerInfo = CurrentServer.Value;
            newServerInfo.ServerData = newServerData;
            CurrentServer = newServerInfo;

            // The server data of the finished match lists its users' results.
            if (newServerData.ServerStatus == ServerStatusOnClient.Finished)
                SharedSingletons.Game.ModeData?.SessionFinisher.FinishGame(newServerData.Users ?? new ServerUserData[0]);
        }

        /// <summary>
        /// Registers handlers for two message ids on each started network client; OnNewInGameUsers
        /// and OnKick parse their payloads.
        /// </summary>
        void OnStartClient(NetworkClient client)
        {
            client.RegisterHandler(220, OnNewInGameUsers);
            client.RegisterHandler(210, OnKick);
        }

        /// <summary>
        /// Sends the user data again on every connection to the current server.
        /// </summary>
        private void OnConnectedHandler()
        {
            ServerInfoExtensions.SendUserDataToServer();
        }
        
        /// <summary>
        /// A disconnect while matchmaking or on the finish board drops the server; otherwise
        /// CurrentServer is kept.
        /// </summary>
        private void OnDisconnectedHandler()
        {
            if (CurrentServer == null)
            {
                return;
            }
            
            if (IsMAtchingOrFinished())
            {
                Debug.LogErrorServer("Has disconnect from server who IsMAtchingOrFinished() - Remove target server!");
                
                SetServer(null);
            }
        }

        private void OnFailedRecconectTryHandler()
        {
            if (CurrentServer == null)
            {
                return;
            }
            
            if (IsMAtchingOrFinished())
            {
                Debug.LogErrorServer("Has reconnect fail from server who IsMAtchingOrFinished() - Remove target server!");
                
                SetServer(null);
            }
        }

        /// <summary>
        /// True when matchmaking is active and the player is solo or the group master, or when the
        /// finish board is shown. A non-master group member with matchmaking active gets false
        /// unless the finish board is shown.
        /// </summary>
        private bool IsMAtchingOrFinished()
        {
            return (SharedSingletons.NetworkController.MatchmakingController.IsActive && 
                    (!MatchGroupController.IsInGroup || MatchGroupController.IsMasterOfGroup)) || 
                    GameState.IsFinishBoardState();
        }

        /// <summary>
        /// The parsed list goes to InGameUsers, whose HasLocalUser gates NeedLoadScene.
        /// </summary>
        private void OnNewInGameUsers(NetworkMessage networkMessage)
        {
            var message = networkMessage.SafeParseNetworkMessage<InGameUsersMessage>();
            SharedSingletons.Game.InGameUsers.OnNewIngameUsersMessage(message);
            
            Debug.LogNetworkMessage($"new InGameUsersMessage: {message.GetDebugString()}");
        }

        /// <summary>
        /// Every kick ends with SetServer(null), and the client returns to the menu unless
        /// matchmaking is active. Only UserRequest can add a punishment.
        /// </summary>
        private void OnKick(NetworkMessage networkMessage)
        {
            var message = networkMessage.SafeParseNetworkMessage<UserKickedMessage>();

            Debug.LogErrorNetworkMessage($"Recieved UserKickedEvent! Reason: {message.Reason}");
            switch (message.Reason)
            {
                case UserKickedMessage.KickReason.UserRequest:
                    // The != true test treats a missing NetworkController or MatchmakingController
                    // as not custom. Punishment applies only when neither the expected match nor
                    // the current server data is a custom game.
                    if (SharedSingletons.NetworkController?.MatchmakingController?.ExpectedMatchData.IsCustomGame != true &&
                        !serverDataController.CurrentServerData.IsCustomGame)
                    {
                        MatchingPunishManager.SetPunishmentOnExitNotFinishedGame();
                    }
                    break;
                case UserKickedMessage.KickReason.Unknown:
                    break;
                case UserKickedMessage.KickReason.WrongUserDataMessage:
                    break;
                case UserKickedMessage.KickReason.ValidationIsFailed:
                    break;
                default:
                    Debug.LogError($"Not implemented kick reason: {message.Reason}");
                    break;
            }
            
            SetServer(null);
            if(!SharedSingletons.NetworkController.MatchmakingController.IsActive)
                Client.ClientController.ExitToMenu();
        }
    }

    public static class ServerInfoExtensions
    {
        /// <summary>
        /// Reads the current server and matchmaking state, so it must run after CurrentServer is
        /// set. With no connection the null-conditional skips the send.
        /// </summary>
        public static void SendUserDataToServer()
        {
            if (SharedSingletons.NetworkController.ServerController.CurrentServer == null)
            {
                Debug.LogErrorConnection("Can't send User Data without ServerInfo!");
                return;
            }
            
            UserDataMessage message = new UserDataMessage()
            {
                PlayFabId = PlayFabCtrl.PlayFabId,
                AuthTicket = PlayFabCtrl.SessionTicket,
                Party = UserDataMessage.PartyData.GetLocal(),
                EmptyLobbyAuthData = SharedSingletons.NetworkController.ServerController.CurrentServer.Value.EmptyMatchInfo?.ConverToAuthData(),
                CurrentLobbyAuthData = SharedSingletons.NetworkController.ServerController.CurrentServer.Value.CurrentMatchInfo?.ConverToAuthData(),
                ExpectedMatchData = SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData
            };
            SharedSingletons.NetworkController.ConnectionController.CurrentConnection?.Send(101, message);
        }

        /// <summary>
        /// Requires server data with a known match type and a status other than Undefined or
        /// Matching. The current lobby's PlayFab mode must also be InGame2, InGame6 or InGame8.
        /// </summary>
        public static bool HasValidInGameMatchType(this ServerInfo? serverInfo)
        {
            if (serverInfo == null)
                return false;

            if(serverInfo.Value.ServerData == null)
                return false;
            
            if(!serverInfo.Value.ServerData.Value.MatchTypeInfo.ServerHasMatchType)
                return false;
            if (serverInfo.Value.ServerData.Value.ServerStatus == ServerStatusOnClient.Undefined)
                return false;
            if (serverInfo.Value.ServerData.Value.ServerStatus == ServerStatusOnClient.Matching)
                return false;

            var playFabMode = serverInfo.Value.ServerData.Value.CurrentLobbyData.PlayFabGameMode;
            return playFabMode.IsInGamePlayFabGameMode();
        }

        /// <summary>
        /// With no server it falls back to the running mode's match type, or to DeathMatch when no
        /// mode exists, logging an error either way.
        /// </summary>
        public static Matchmaking.MatchType GetMatchType(this ServerInfo? serverInfo)
        {
            if (serverInfo == null)
            {
                if (SharedSingletons.Game.ModeData != null)
                {
                    Debug.LogError("Can't get MatchType for null server! return from InGameMode!");
                    return SharedSingletons.Game.ModeData.MatchType;    
                }
                Debug.LogError("Can't get MatchType for null server! return DeathMatch!");
                return Matchmaking.MatchType.DeathMatch;
            }

            return serverInfo.Value.CurrentMatchType;
        }

        /// <summary>
        /// Only InGame and Finished allow marking the client ready. Missing data, earlier statuses
        /// and unknown statuses return false.
        /// </summary>
        public static bool ServerReadyForStartIngame(this ServerInfo? serverInfo)
        {
            if (serverInfo == null || serverInfo.Value.ServerData == null)
                return false;

            switch (serverInfo.Value.ServerData.Value.ServerStatus)
            {
                case ServerStatusOnClient.Undefined:
                case ServerStatusOnClient.Matching:
                case ServerStatusOnClient.Loading:
                    return false;
                case ServerStatusOnClient.InGame:
                case ServerStatusOnClient.Finished:
                    return true;
                default:
                    Debug.LogError($"not implemented ServerStatusOnClient: {serverInfo.Value.ServerData.Value.ServerStatus}");
                    return false;
            }
        }
    }
}
