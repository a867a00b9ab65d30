using Core.Matchmake.MatchmakingProcess;
using Core.Matchmaking;
using Core.Network;

namespace Core.Matchmake
{
    /// <summary>
    /// The match server the client targets: its address, the lobbies matchmaking found on it and
    /// the last server data it sent.
    /// </summary>
    public struct ServerInfo
    {
        public string Host;
        public int Port;

        public MatchInfo EmptyMatchInfo;
        public MatchInfo CurrentMatchInfo;

        public ServerData? ServerData;

        /// <summary>The match type the server data reports; DeathMatch until it reports one.</summary>
        public MatchType CurrentMatchType => ServerData?.MatchTypeInfo.MatchType ?? MatchType.DeathMatch;

        /// <summary>The same server is the same host and port.</summary>
        public bool IsEqualServers(ServerInfo? other)
        {
            return other.HasValue && other.Value.Host == Host && other.Value.Port == Port;
        }

        public string DebugInfo()
        {
            return $"ServerInfo: [Host: {Host}, Port: {Port}, {CurrentMatchInfo?.DebugInfo()}]";
        }
    }
}
