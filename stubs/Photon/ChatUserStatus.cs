// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the online statuses that users publish to their friends.
namespace ExitGames.Client.Photon.Chat
{
    public static class ChatUserStatus
    {
        public const int Offline = 0;
        /// <summary>The game reads 2 as a friend who is online in the lobby (invites and readiness ask for it).</summary>
        public const int Online = 2;
        public const int Playing = 3;
    }
}
