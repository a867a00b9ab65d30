namespace Core
{
    public static class TeamAllyExtensions
    {
        /// <summary>
        /// Allies by the current match's team relations; outside a match a team is allied only
        /// with itself.
        /// </summary>
        public static bool IsAlly(this Team team, Team otherTeam)
        {
            var teamMode = SharedSingletons.Game?.ModeData?.TeamMode;
            return teamMode?.IsAlly(team, otherTeam) ?? team == otherTeam;
        }
    }
}
