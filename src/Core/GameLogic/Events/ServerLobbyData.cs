using System;
using Core.PlayFab;

namespace Core.GameLogic.Events
{
    /// <summary>
    /// A PlayFab lobby that a match server is registered in.
    /// </summary>
    [Serializable]
    public struct ServerLobbyData
    {
        public string LobbyId;
        public PlayFabGameMode PlayFabGameMode;
    }
}
