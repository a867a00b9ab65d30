// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the online statuses that users publish to their friends.
namespace ExitGames.Client.Photon.Chat
{
    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Online = 1;
        public const int Playing = 2;
    }
}
