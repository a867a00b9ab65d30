// Stand-in for PlayFab's client SDK (PlayFab.ClientModels): the game-server matchmaking models that the game uses.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public enum Region
    {
        USEast,
        EUWest
    }

    public enum MatchmakeStatus
    {
        Complete,
        Waiting,
        GameNotFound
    }

    public class Container_Dictionary_String_String
    {
        public Dictionary<string, string> Data;
    }

    public class CollectionFilter
    {
        /// <summary>A game matches when it holds every tag of any one entry.</summary>
        public List<Container_Dictionary_String_String> Includes;
    }

    public class MatchmakeRequest : PlayFabRequestCommon
    {
        public string BuildVersion;
        public string GameMode;
        public string LobbyId;
        public Region? Region;
        public bool? StartNewIfNoneFound;
        public CollectionFilter TagFilter;
    }

    public class MatchmakeResult : PlayFabResultCommon
    {
        public MatchmakeStatus? Status;
        public string LobbyID;
        public string ServerIPV4Address;
        public int? ServerPort;
        public string Ticket;
    }

    public class CurrentGamesRequest : PlayFabRequestCommon
    {
        public string BuildVersion;
        public string GameMode;
        public Region? Region;
        public CollectionFilter TagFilter;
    }
}
