using System;
using Core.Matchmaking;

namespace Core.GameLogic.Events
{
    /// <summary>
    /// The match type a server plays, once it has one.
    /// </summary>
    [Serializable]
    public struct MatchTypeInfo
    {
        public bool ServerHasMatchType;
        public MatchType MatchType;
    }
}
