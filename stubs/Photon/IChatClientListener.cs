// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the callbacks a chat client delivers on Service().

namespace ExitGames.Client.Photon.Chat
{
    public interface IChatClientListener
    {
        /// <summary>
        /// Photon's DebugLevel has more levels; this stub's has only Error.
        /// </summary>
        void DebugReturn(DebugLevel level, string message);

        void OnDisconnected();

        void OnConnected();

        void OnChatStateChange(ChatState state);

        void OnGetMessages(string channelName, string[] senders, object[] messages);

        void OnPrivateMessage(string sender, object message, string channelName);

        void OnSubscribed(string[] channels, bool[] results);

        void OnUnsubscribed(string[] channels);

        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }
}
