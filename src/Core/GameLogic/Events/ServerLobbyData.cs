using System;
using Core.PlayFab;

namespace Core.GameLogic.Events
{
    /// <summary>
    /// A PlayFab lobby of a server and the game mode it was started in.
    /// </summary>
    [Serializable]
    public struct ServerLobbyData
    {
        public string LobbyId;
        public PlayFabGameMode PlayFabGameMode;
    }
}
