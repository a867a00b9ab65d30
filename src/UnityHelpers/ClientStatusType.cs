/*
 * Client state values spaced by ten, except StatePlayerLoaded at 39, just before StateGameStarted
 * at 40.
 */
namespace UnityHelpers
{
    public enum ClientStatusType
    {
        StateUndefined = 0,
        StateMatchmaking = 10,
        StateAllPlayersLoaded = 20,
        StateGameStartLoading = 30,
        StatePlayerLoaded = 39,
        StateGameStarted = 40,
        StateGameFinished = 50
    }
}
