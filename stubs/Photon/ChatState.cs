// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the states of a chat client's connection.
namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectedToNameServer,
        ConnectedToFrontEnd,
        Disconnected
    }
}
