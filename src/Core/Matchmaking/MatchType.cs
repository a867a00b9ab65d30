/*
 * Match modes a server reports; ServerInfo falls back to DeathMatch.
 */
namespace Core.Matchmaking
{
    public enum MatchType
    {
        DeathMatch,
        Captured,
        WaterDefence,
        GameMode
    }
}
