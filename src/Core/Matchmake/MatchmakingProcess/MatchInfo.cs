/*
 * Holds the result of a successful matchmake, namely the game mode, lobby, server address and
 * ticket, and turns it into auth data for the server.
 */
using Core.PlayFab;
using Core.Network.UnityNetworkMessages;

namespace Core.Matchmake.MatchmakingProcess
{
    public class MatchInfo
    {
        public PlayFabGameMode GameMode;

        public string LobbyId;

        public string Host;
        /// <summary>
        /// -1 when the matchmake result gave no port.
        /// </summary>
        public int Port;
        
        public string MatchMakedTicket;

        public string DebugInfo() =>
            $"MatchInfo: [LobbyId: {LobbyId}, Host: {Host}, Port: {Port}, MatchType: {GameMode}]";

        /// <summary>
        /// Copies only the lobby id, ticket and game mode; host and port are left out.
        /// </summary>
        public UserDataMessage.AuthData ConverToAuthData()
        {
            return new UserDataMessage.AuthData
            {
                LobbyId = LobbyId,
                MatchMakedTicket = MatchMakedTicket,
                GameMode = GameMode,
            };
        }
    }
}
