/*
 * Manages a single client connection to a game server through one CustomNetworkManager and retries
 * the connection after it drops. SetServer records the target and starts the client. The
 * disconnect handler starts a reconnect coroutine that, in each pass, checks the lobby with
 * PlayFab's Matchmake call before restarting the client. CurrentServer being non-null together
 * with the client not being connected is the condition that keeps reconnection going, and
 * StopAndDisconnect ends it by clearing the server.
 */
using System;
using System.Collections;
using Core.Matchmake;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Networking;
using SystemInfo = UnityEngine.Device.SystemInfo;

namespace Core
{
    public class ConnectionControllerClient
    {
        public event Action OnConnected;
        public event Action OnDisconnected;
        /// <summary>
        /// Raised when a reconnect pass finds no lobby id, or when matchmaking returns any status
        /// other than Complete.
        /// </summary>
        public event Action OnFailedRecconectTry;

        public NetworkConnection CurrentConnection => customNetworkManager?.client?.connection;

        public bool IsConnected => customNetworkManager.IsClientConnected();
        
        
        private readonly CustomNetworkManager customNetworkManager;
        /// <summary>
        /// Null means no target, which is what stops the reconnect loop.
        /// </summary>
        private ServerInfo? CurrentServer;


        /// <summary>
        /// Real-time seconds between dropping the old client and checking the lobby in each
        /// reconnect pass.
        /// </summary>
        const float  DELAY_BEFORE_RECONNECT = 1f;
        private const float AUTO_RECONECT_DELAYS = 4f;

    
        public ConnectionControllerClient()
        {
            // Uses the first manager found; indexing throws if the scene contains none.
            customNetworkManager = UnityEngine.Object.FindObjectsOfType<CustomNetworkManager>()[0];
            customNetworkManager.OnStartNetworkClient += OnStartClient;

            // The pause flag is ignored, so both pausing and resuming force a disconnect.
            Client.OnApplicationPause += ForcefullyReconnect;
        }

        public void SetServer(ServerInfo newServer)
        {
            // When the server is considered equal, only the stored info is refreshed and the live
            // connection is kept.
            if (CurrentServer is { } existServer)
            {
                if (existServer.IsEqualServers(newServer))
                {
                    CurrentServer = newServer;
                    return;
                }
            }
            
            // Runs before the assignment below because it sets CurrentServer to null and stops any
            // reconnect already running.
            StopAndDisconnect();
            
            Debug.LogConnection($"Start Connecting to {newServer.DebugInfo()}");

            CurrentServer = newServer;

            customNetworkManager.SetupConnectionConfig(CurrentServer.Value.Host, CurrentServer.Value.Port);
            customNetworkManager.StartClient();
        }

        public void StopAndDisconnect()
        {
            CurrentServer = null;
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(nameof(ReconnectCoroutine));

            if (customNetworkManager.client != null)
            {
                customNetworkManager.StopClient();
            }
        }

        public int? GetRTT()
        {
            // Null when there is no manager or client yet.
            return customNetworkManager?.client?.GetRTT();
        }

        private void OnStartClient(NetworkClient client)
        {
            client.RegisterHandler(MsgType.Connect, OnConnectedHandler);
            client.RegisterHandler(MsgType.Disconnect, OnDisconnectHandler);
        }

        private void OnConnectedHandler(NetworkMessage networkMessage)
        {
            Debug.LogConnection($" CONNECTED to: {networkMessage?.conn?.address}");
            OnConnected?.Invoke();
        }

        /// <summary>
        /// This function use to handle situatuion is game minimized, and unity server disconnect client because miss heartbeats.
        /// This function invoke second DC event and second "OnDisconnectHandler" function,
        /// but reconnecting have "waitingForResult" variable so no troubles.
        /// This function forcefully reconnect even if client and server have stable connection.
        /// </summary>
        public void ForcefullyReconnect(bool value)
        {
            Debug.LogConnection($"Forcefully reconnect on client!");
            customNetworkManager?.client?.connection?.Disconnect();
        }

        private void OnDisconnectHandler(NetworkMessage netmorkMessage)
        {
            Debug.LogErrorConnection($" DISCONECTED from unity server. info:\n" + LogConnectionStates());
            OnDisconnected?.Invoke();

            // Drops the client object as well before any reconnect attempt starts.
            customNetworkManager.client?.Disconnect();

            if (ReconnectIsRequered())
            {
                SharedSingletons.CoroutinesController.StartSingletonCoroutine(nameof(ReconnectCoroutine), ReconnectCoroutine());
            }
        }

        /// <summary>
        /// Each pass drops the client and waits DELAY_BEFORE_RECONNECT. It then resolves the lobby
        /// id, preferring the current match info and falling back to the server data. A PlayFab
        /// error leaves canReconnect false, so that pass skips StartClient and retries after
        /// AUTO_RECONECT_DELAYS. The loop ends once the client connects or CurrentServer is
        /// cleared.
        /// </summary>
        private IEnumerator ReconnectCoroutine()
        {
            Debug.LogConnection($" Start reconnect to: {CurrentServer?.DebugInfo()}");

            yield return null;
            while (ReconnectIsRequered())
            {
                customNetworkManager.client?.Disconnect();

                yield return new WaitForSecondsRealtime(DELAY_BEFORE_RECONNECT);

                yield return null;

                var waitingForResult = true;
                var canReconnect = false;

                void OnGetMatchMake(MatchmakeResult matchmakeResult)
                {
                    waitingForResult = false;

                    if (matchmakeResult?.Status == null)
                    {
                        Debug.LogErrorConnection($" Can't to reconnect to this lobby. he status: {matchmakeResult?.Status}");
                        return;
                    }

                    Debug.LogConnection($"Reconnection MatchMaking status is: {matchmakeResult.Status}");

                    switch (matchmakeResult.Status)
                    {
                        case MatchmakeStatus.Complete:
                            canReconnect = true;
                            break;
                        // Waiting counts as reconnectable but still raises the failed-try event.
                        case MatchmakeStatus.Waiting:
                            canReconnect = true;
                            Debug.LogErrorConnection($"OnFailedRecconectTry, because: MatchmakeStatus = {matchmakeResult.Status}");
                            OnFailedRecconectTry?.Invoke();
                            break;
                        default:
                            Debug.LogErrorConnection($"OnFailedRecconectTry, because: MatchmakeStatus = {matchmakeResult.Status}");
                            OnFailedRecconectTry?.Invoke();
                            break;
                    }
                }

                void OnError(PlayFabError error)
                {
                    waitingForResult = false;
                    Debug.LogErrorConnection(" Playfab error! Message " + error.ErrorMessage);
                }

                var lobbyId = CurrentServer?.CurrentMatchInfo?.LobbyId;
                if (string.IsNullOrEmpty(lobbyId))
                {
                    lobbyId = CurrentServer?.ServerData?.CurrentLobbyData.LobbyId;
                }

                if (string.IsNullOrEmpty(lobbyId))
                {
                    // With no lobby to check, a reconnect is attempted anyway after the failure
                    // has been reported.
                    canReconnect = true;
                    Debug.LogErrorConnection($"OnFailedRecconectTry, because: can't get LobbyId");
                    OnFailedRecconectTry?.Invoke();

                    yield return null;
                }
                else
                {
                    var maithMakeOnPlayFabRequest = new MatchmakeRequest { LobbyId = lobbyId };
                    PlayFabClientAPI.Matchmake(maithMakeOnPlayFabRequest, OnGetMatchMake, OnError);

                    while (waitingForResult)
                    {
                        yield return null;
                    }
                }

                // Checked again because the server may have been cleared or the connection
                // restored during the PlayFab wait.
                if(canReconnect && ReconnectIsRequered())
                {
                    Debug.LogConnection($"Reconnect to: {CurrentServer?.DebugInfo()}");
                    
                    customNetworkManager.networkAddress = CurrentServer.Value.Host;
                    customNetworkManager.networkPort = CurrentServer.Value.Port;
                    customNetworkManager.StartClient();
                }

                yield return new WaitForSecondsRealtime(AUTO_RECONECT_DELAYS); //Важно сделать такую задержку именно после подключения, 
                                                                               //так как после подключения клиент может снова почему-то отключиться
            }


            Debug.LogConnection($"End reconnect to: {CurrentServer?.DebugInfo()}");
        }

        private bool ReconnectIsRequered()
        {
            return CurrentServer != null && !customNetworkManager.IsClientConnected();
        }

        private string LogConnectionStates()
        {
            return "" + //Для одномоментного форматирования
                   $"Client.StatusManager.Status: {Client.StatusManager.Status}"
                   + $"\nnetworkClient.isConnected: {customNetworkManager?.client?.isConnected}" 
                   + $"\nGameState.activeState: {GameState.ActiveState}" 
                   + $"\n{CurrentServer?.DebugInfo()}";
        }
    }
}
