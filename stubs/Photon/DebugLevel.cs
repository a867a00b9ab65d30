// Stand-in for Photon's client library (ExitGames.Client.Photon): the level of a debug report to a chat listener.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel
    {
        Error
    }
}
