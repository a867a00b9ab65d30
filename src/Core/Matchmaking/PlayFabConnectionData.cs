/*
 * Serializable connection settings; PlayFabRequestHelper reads BuildVersion from it when building
 * game queries.
 */
using System;

namespace Core.Matchmaking
{
    [Serializable]
    public class PlayFabConnectionData
    {
        public string LocalHost;
        public int LocalPort;
        public string BuildVersion;
        public string ServerVersion;
        public MatchType LocalGameMatchType;
    }
}
