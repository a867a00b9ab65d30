/*
 * Server states with explicit values; 40 is skipped between loading at 30 and started at 50.
 */
namespace UnityHelpers
{
    public enum ServerStatusType
    {
        StateUndefined = 0,
        StateEmpty = 10,
        StateMatchmaking = 20,
        StateGameStartLoading = 30,
        StateGameStarted = 50,
        StateGameFinished = 60
    }
}
