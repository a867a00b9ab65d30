using System;

namespace Core.GameLogic.GameModes.TeamMode
{
    /// <summary>
    /// Which teams of a match are allies: each team is allied with itself only; with
    /// NeutralsAreAllies off, neutral objects are not even allied with each other.
    /// </summary>
    [Serializable]
    public class TeamModeOptions
    {
        public bool NeutralsAreAllies = true;

        public bool IsAlly(Team team, Team otherTeam)
        {
            if (team != otherTeam)
                return false;

            return team != Team.Neutral || NeutralsAreAllies;
        }
    }
}
