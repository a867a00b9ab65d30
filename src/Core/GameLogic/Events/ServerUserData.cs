using System;

namespace Core.GameLogic.Events
{
    /// <summary>
    /// A user that the match server holds, as its server data lists them: its team, and once the match is over
    /// whether it won and its rank before and after the match.
    /// </summary>
    [Serializable]
    public struct ServerUserData
    {
        public string PlayFabId;
        public Team Team;
        public bool Won;
        public int PreviousRank;
        public int NewRank;
    }
}
