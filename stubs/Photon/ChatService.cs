// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the chat service itself, in this process: connected clients, channels with their history, friends' statuses; custom authentication checks the back end's token.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>The stand-in's own, not Photon's API: the service that the start or a test empties with Reset().</summary>
    public static class ChatService
    {
        private class Channel
        {
            public readonly List<string> Senders = new List<string>();
            public readonly List<object> Messages = new List<object>();
            public readonly List<ChatClient> Subscribers = new List<ChatClient>();
        }

        private static readonly List<ChatClient> connected = new List<ChatClient>();
        private static readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

        /// <summary>A new service: no client connected, no channel.</summary>
        public static void Reset()
        {
            connected.Clear();
            channels.Clear();
        }

        /// <summary>Custom authentication asks the back end whether it gave this token to this user.</summary>
        internal static bool Authenticates(AuthenticationValues values)
        {
            return values.AuthType != CustomAuthenticationType.Custom ||
                   values.Parameters.TryGetValue("token", out string token) && PlayFab.PlayFabBackEnd.PhotonTokens.TryGetValue(token, out string user) &&
                   values.Parameters.TryGetValue("username", out string name) && user == name;
        }

        internal static void Join(ChatClient client)
        {
            connected.Add(client);
            NotifyFriendsOf(client);
        }

        internal static void Leave(ChatClient client)
        {
            connected.Remove(client);
            foreach (Channel channel in channels.Values)
            {
                channel.Subscribers.Remove(client);
            }
            NotifyFriendsOf(client);
        }

        /// <summary>Subscribes the client and returns, per channel, the last <paramref name="historyLength"/> messages sent there.</summary>
        internal static void Subscribe(ChatClient client, string channelName, int historyLength, out string[] senders, out object[] messages)
        {
            if (!channels.TryGetValue(channelName, out Channel channel))
            {
                channel = new Channel();
                channels[channelName] = channel;
            }
            if (!channel.Subscribers.Contains(client))
            {
                channel.Subscribers.Add(client);
            }
            int count = historyLength < 0 ? channel.Messages.Count : System.Math.Min(historyLength, channel.Messages.Count);
            int start = channel.Messages.Count - count;
            senders = channel.Senders.GetRange(start, count).ToArray();
            messages = channel.Messages.GetRange(start, count).ToArray();
        }

        internal static void Unsubscribe(ChatClient client, string channelName)
        {
            if (channels.TryGetValue(channelName, out Channel channel))
            {
                channel.Subscribers.Remove(client);
            }
        }

        internal static bool IsSubscribed(ChatClient client, string channelName)
        {
            return channels.TryGetValue(channelName, out Channel channel) && channel.Subscribers.Contains(client);
        }

        internal static void Publish(ChatClient sender, string channelName, object message)
        {
            Channel channel = channels[channelName];
            channel.Senders.Add(sender.UserId);
            channel.Messages.Add(message);
            foreach (ChatClient subscriber in channel.Subscribers.ToArray())
            {
                subscriber.ReceiveChannelMessage(channelName, sender.UserId, message);
            }
        }

        internal static void SendPrivate(ChatClient sender, string target, object message)
        {
            string channelName = sender.UserId + ":" + target;
            foreach (ChatClient client in connected.ToArray())
            {
                if (client.UserId == target && client != sender)
                {
                    client.ReceivePrivateMessage(sender.UserId, message, channelName);
                }
            }
            sender.ReceivePrivateMessage(sender.UserId, message, channelName);
        }

        /// <summary>Tells every connected client that has <paramref name="user"/> among its friends the user's current status.</summary>
        internal static void NotifyFriendsOf(ChatClient user)
        {
            foreach (ChatClient client in connected.ToArray())
            {
                if (client != user && client.Friends.Contains(user.UserId))
                {
                    client.ReceiveStatus(user.UserId, user.Status);
                }
            }
        }

        /// <summary>The status of a connected user, or Offline when nobody is connected under that id.</summary>
        internal static int StatusOf(string userId)
        {
            foreach (ChatClient client in connected)
            {
                if (client.UserId == userId)
                {
                    return client.Status;
                }
            }
            return ChatUserStatus.Offline;
        }
    }
}
