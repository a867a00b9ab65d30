/*
 * Plain per-season player statistics: season index, best rank, ranked games played and win streak.
 */
namespace Core.PlayFab.Structures
{
    public class SeasonUserStats
    {
        public int seasonIndex;
        public int maxRank;
        public int rankedGamesCount;
        public int winStreak;
    }
}
