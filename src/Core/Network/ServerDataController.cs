/*
 * Keeps the latest server-state snapshot pushed to this client and notifies listeners when it
 * arrives. The constructor hooks the first CustomNetworkManager found in the scene. Each time that
 * manager starts a network client, a handler for message id 201 is registered on the client. Every
 * such message replaces the stored ServerData as a whole and raises OnChange with the new value.
 */
using System;
using static Core.GameLogic.AspectExtensions;
using Core.GameLogic.Events;
using Core.Matchmake;
using Core.Matchmaking;
using Core.Network.UnityNetworkMessages;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Network
{
    [Serializable]
    public struct ServerData
    {
        public ServerStatusOnClient ServerStatus;
        public MatchTypeInfo MatchTypeInfo;

        public ServerLobbyData EmptyLobbyData;
        public ServerLobbyData CurrentLobbyData;
        
        public ServerUserData[] Users;
        
        public bool IsCustomGame;

        public string GetDebugString()
        {
            // Users?.Length prints nothing when the array is null.
            return $"ServerStatus: {ServerStatus}" +
                   $" EmptyLobbyData: {EmptyLobbyData.LobbyId} {EmptyLobbyData.PlayFabGameMode}" +
                   $" CurrentLobbyData: {CurrentLobbyData.LobbyId}  {CurrentLobbyData.PlayFabGameMode}" +
                   $" Users count: {Users?.Length}";
        }
    }
    
    public class ServerDataController
    {
        /// <summary>
        /// Stays the default struct until the first message arrives, so Users is null before then.
        /// </summary>
        private ServerData currentServerData;
        public ServerData CurrentServerData => currentServerData;
        public event Action<ServerData> OnChange;
        
        public ServerDataController()
        {
            // Обновление информации о сервере
            CustomNetworkManager customNetworkManager = UnityEngine.Object.FindObjectsOfType<CustomNetworkManager>()[0];
            customNetworkManager.OnStartNetworkClient += OnStartClient;
        }

        private void OnStartClient(NetworkClient client)
        {
            // Registered on every client start, so each new NetworkClient gets the handler.
            client.RegisterHandler(201, OnNewServerData);
        }

        private void OnNewServerData(NetworkMessage networkMessage)
        {
            var serverDataMessage = networkMessage.SafeParseNetworkMessage<ServerDataMessage>();

            currentServerData = serverDataMessage.ServerData;
            
            Debug.LogNetworkMessage("new ServerDataMessage: " + currentServerData.GetDebugString());
            OnChange?.Invoke(currentServerData);
        }
    }
}
