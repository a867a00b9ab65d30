// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): the chat client; its operations go to the in-process ChatService, and Service() delivers what arrived to its listener.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        private readonly IChatClientListener listener;
        private readonly List<Action> inbox = new List<Action>();
        private bool connecting;
        private int session;

        internal string UserId;
        internal int Status = ChatUserStatus.Offline;
        internal readonly HashSet<string> Friends = new HashSet<string>();

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
        }

        public ChatState State { get; private set; } = ChatState.Uninitialized;

        public AuthenticationValues AuthValues { get; set; }

        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        /// <summary>Starts connecting; the connection is made, and reported, on the next Service().</summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State == ChatState.ConnectedToNameServer || State == ChatState.ConnectedToFrontEnd)
            {
                return true;
            }
            if (authValues != null)
            {
                AuthValues = authValues;
            }
            if (string.IsNullOrEmpty(appId))
            {
                return Refuse("Connect: no app id.");
            }
            if (AuthValues == null || string.IsNullOrEmpty(AuthValues.UserId))
            {
                return Refuse("Connect: no user id in the authentication values.");
            }
            UserId = AuthValues.UserId;
            connecting = true;
            // In this stub, Connect moves straight to ConnectedToNameServer and the next Service()
            // call finishes the connection at ConnectedToFrontEnd, or drops it to Disconnected if
            // authentication is refused. The Photon client instead passes through intermediate
            // states such as ConnectingToNameServer, Authenticating and ConnectingToFrontEnd over
            // several Service() calls while it talks to the servers.
            ChangeState(ChatState.ConnectedToNameServer);
            return true;
        }

        public void Disconnect()
        {
            if (State != ChatState.ConnectedToNameServer && State != ChatState.ConnectedToFrontEnd)
            {
                return;
            }
            bool wasJoined = !connecting;
            connecting = false;
            session++;
            inbox.Clear();
            PublicChannels.Clear();
            Status = ChatUserStatus.Offline;
            if (wasJoined)
            {
                ChatService.Leave(this);
            }
            ChangeState(ChatState.Disconnected);
            Enqueue(() => listener.OnDisconnected());
        }

        /// <summary>Delivers to the listener everything that has arrived for this client since the last call.</summary>
        public void Service()
        {
            if (connecting && !ChatService.Authenticates(AuthValues))
            {
                // The custom authentication (the back end's token for this user) is refused.
                connecting = false;
                ChangeState(ChatState.Disconnected);
                Enqueue(() => listener.OnDisconnected());
            }
            else if (connecting)
            {
                connecting = false;
                Status = ChatUserStatus.Online;
                ChatService.Join(this);
                ChangeState(ChatState.ConnectedToFrontEnd);
                Enqueue(() => listener.OnConnected());
            }
            Action[] due = inbox.ToArray();
            inbox.Clear();
            foreach (Action action in due)
            {
                action();
            }
        }

        public bool TryGetChannel(string channelName, out ChatChannel channel)
        {
            return PublicChannels.TryGetValue(channelName, out channel);
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CanChat)
            {
                return Refuse("Subscribe: not connected.");
            }
            bool[] results = new bool[channels.Length];
            List<Action> histories = new List<Action>();
            for (int i = 0; i < channels.Length; i++)
            {
                string channelName = channels[i];
                ChatService.Subscribe(this, channelName, messagesFromHistory, out string[] senders, out object[] messages);
                results[i] = true;
                if (messages.Length > 0)
                {
                    histories.Add(() => Deliver(channelName, senders, messages));
                }
            }
            Enqueue(() =>
            {
                foreach (string channelName in channels)
                {
                    if (!PublicChannels.ContainsKey(channelName))
                    {
                        PublicChannels[channelName] = new ChatChannel();
                    }
                }
                listener.OnSubscribed(channels, results);
            });
            foreach (Action history in histories)
            {
                Enqueue(history);
            }
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat)
            {
                return Refuse("Unsubscribe: not connected.");
            }
            foreach (string channelName in channels)
            {
                ChatService.Unsubscribe(this, channelName);
            }
            Enqueue(() =>
            {
                foreach (string channelName in channels)
                {
                    PublicChannels.Remove(channelName);
                }
                listener.OnUnsubscribed(channels);
            });
            return true;
        }

        public bool PublishMessage(string channelName, object message, bool forwardAsWebhook)
        {
            if (!CanChat)
            {
                return Refuse("PublishMessage: not connected.");
            }
            if (!ChatService.IsSubscribed(this, channelName))
            {
                return Refuse("PublishMessage: not subscribed to " + channelName + ".");
            }
            ChatService.Publish(this, channelName, message);
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat)
            {
                return Refuse("SendPrivateMessage: not connected.");
            }
            if (string.IsNullOrEmpty(target))
            {
                return Refuse("SendPrivateMessage: no target.");
            }
            ChatService.SendPrivate(this, target, message);
            return true;
        }

        public bool SetOnlineStatus(int status)
        {
            if (!CanChat)
            {
                return Refuse("SetOnlineStatus: not connected.");
            }
            Status = status;
            ChatService.NotifyFriendsOf(this);
            return true;
        }

        public bool AddFriends(string[] friends)
        {
            if (!CanChat)
            {
                return Refuse("AddFriends: not connected.");
            }
            foreach (string friend in friends)
            {
                if (Friends.Add(friend))
                {
                    int status = ChatService.StatusOf(friend);
                    if (status != ChatUserStatus.Offline)
                    {
                        ReceiveStatus(friend, status);
                    }
                }
            }
            return true;
        }

        internal void ReceiveChannelMessage(string channelName, string sender, object message)
        {
            Enqueue(() => Deliver(channelName, new[] { sender }, new[] { message }));
        }

        internal void ReceivePrivateMessage(string sender, object message, string channelName)
        {
            Enqueue(() => listener.OnPrivateMessage(sender, message, channelName));
        }

        internal void ReceiveStatus(string user, int status)
        {
            Enqueue(() => listener.OnStatusUpdate(user, status, false, null));
        }

        private void Deliver(string channelName, string[] senders, object[] messages)
        {
            if (PublicChannels.TryGetValue(channelName, out ChatChannel channel))
            {
                channel.Add(senders, messages);
            }
            listener.OnGetMessages(channelName, senders, messages);
        }

        private void ChangeState(ChatState state)
        {
            State = state;
            Enqueue(() => listener.OnChatStateChange(state));
        }

        private void Enqueue(Action action)
        {
            int current = session;
            inbox.Add(() =>
            {
                if (session == current)
                {
                    action();
                }
            });
        }

        private bool Refuse(string message)
        {
            listener.DebugReturn(DebugLevel.Error, message);
            return false;
        }
    }
}
