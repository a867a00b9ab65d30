using Core.GameLogic.Aspects.UserDataAspects;
using Core.GameLogic.Data;

namespace Core.GameLogic.SessionFinisher
{
    /// <summary>
    /// One user's result of a finished match: the user, the team, the match stats, the rank before
    /// and after, the win streak and the token banks left.
    /// </summary>
    public class FinishGameData
    {
        public string PlayFabId;
        public InGameUser InGameUser;
        public Team Team;
        public UserData UserData;

        public int PreviousRank;
        public int NewRank;
        public int WinStreak;

        public int VictoryTokensBank;
        public int BattleTokensBank;
    }
}
