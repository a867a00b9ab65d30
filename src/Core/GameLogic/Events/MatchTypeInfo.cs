using System;
using Core.Matchmaking;

namespace Core.GameLogic.Events
{
    /// <summary>
    /// The match type of a server, when it has one yet.
    /// </summary>
    [Serializable]
    public struct MatchTypeInfo
    {
        public bool ServerHasMatchType;
        public MatchType MatchType;
    }
}
