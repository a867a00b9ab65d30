/*
 * Runs the game's Photon Chat connection for public, group and private messaging and friend
 * presence. A static ChatClientWraper owns the ChatClient and is pumped from Update. It forwards
 * every listener callback to the one live PhotonChatCtrl kept in This, and drops callbacks while
 * This is null. Two PhotonChatChanel objects follow the regional public channel and the group
 * channel, each keeping recent messages. Private messages are stored per friend and friend
 * statuses per PlayFab id, and the static onChange, onFriendsChange and onNewPrivateMessage
 * delegates notify the UI. Game state changes drive online status and channel membership: the
 * public channel is left during play and rejoined in menus.
 */
using ExitGames.Client.Photon.Chat;
using SolleTia.BackEnd;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Core.LoadTestBots;

public class PhotonChatCtrl : MonoBehaviour {
    public delegate void OnChange ();
    public delegate void OnNewMessage (Message msg, string chanel = "");

    /// <summary>
    /// Chat payload whose wire form is the positional array built by ToFilteredArray: censored
    /// text, user name, PlayFab id, uncensored text and an optional type number. The JSON and
    /// object constructors read that array back.
    /// </summary>
    [Serializable]
    public struct Message
    {
        /// <summary>
        /// Types travel as their integer index, so reordering or inserting members changes how
        /// messages from other clients are read.
        /// </summary>
        public enum Type
        {
            Text,
            Smile,
            MinimapActionIcon,
            InviteToGroup,
            Group,
            Spectators,
            FriendUpdate,
            PersonalizedMessage,
            ReportMessage,
            BnUpdate
        }

        public Type type;
        public string userName;
        public string userPlayFabId;
        public string censoredMessage;
        public string uncensoredMessage;

        public Message (string userName, string userPlayFabId, string censoredMessage, string uncensoredMessage, Type type = Type.Text)
        {
            this.userName = userName;
            this.userPlayFabId = userPlayFabId;
            this.censoredMessage = censoredMessage;
            this.uncensoredMessage = uncensoredMessage;
            this.type = type;
        }

        /// <summary>
        /// Reads a JSON array of strings in the ToFilteredArray order; fewer than four entries
        /// throws, and a missing or unparsable fifth entry gives Text because TryParse leaves 0.
        /// </summary>
        public Message (string jsonString)
        {
            List<string> deserializedObject = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(jsonString);
            this.censoredMessage = deserializedObject[0];
            this.userName = deserializedObject[1];
            this.userPlayFabId = deserializedObject[2];
            this.uncensoredMessage = deserializedObject[3];

            if (deserializedObject.Count > 4)
            {
                int uType = 0;
                int.TryParse(deserializedObject[4], out uType);
                this.type = (Type)uType;
            } else
            {
                this.type = Type.Text;
            }
        }

        public Message (object filteredObject)
        {
            // Takes any enumerable payload as the chat client delivers it and converts each
            // element with ToString; a non-enumerable object, a null element or fewer than four
            // elements throws.
            string[] arrayFiltered = ((IEnumerable)filteredObject).Cast<object>().Select(e=>e.ToString()).ToArray();
            
            this.censoredMessage = arrayFiltered[0];
            this.userName = arrayFiltered[1];
            this.userPlayFabId = arrayFiltered[2];
            this.uncensoredMessage = arrayFiltered[3];
            int uType = 0;

            if (arrayFiltered.Length > 4)
            {  
                int.TryParse(arrayFiltered[4], out uType);
            }
            type = (Type)uType;
        }

        /// <summary>
        /// Text goes out as four items and every other type adds its number as a fifth string,
        /// which the readers treat as Text when it is absent; a Smile becomes {censored, name, id,
        /// uncensored, "1"}.
        /// </summary>
        public object[] ToFilteredArray ()
        {
            object[] arrayFiltered;
            if (type == Type.Text)
            {
                arrayFiltered = new object[] { this.censoredMessage, this.userName, this.userPlayFabId, this.uncensoredMessage };
            } else
            {
                arrayFiltered = new object[] { this.censoredMessage, this.userName, this.userPlayFabId, this.uncensoredMessage, ((int)this.type).ToString() };
            }
            return arrayFiltered;
        }
    }

    /// <summary>
    /// MAX_MESSAGES_COUNT bounds each channel's stored list; CHAT_HISTORY_LENGHT is the history
    /// size requested only when subscribing to the regional channel.
    /// </summary>
    const int MAX_MESSAGES_COUNT = 50, CHAT_HISTORY_LENGHT = 20;
    /// <summary>
    /// The live controller; static and nested code reaches instance handlers and coroutines through
    /// it, and skips that work while it is null.
    /// </summary>
    protected static PhotonChatCtrl This;
    /// <summary>
    /// Follows one chat channel by name, keeps its recent messages and raises its own onNewMessage,
    /// all through the shared static chatClient.
    /// </summary>
    public class PhotonChatChanel
    {
        public OnNewMessage onNewMessage;
        public List<Message> chanelMessages = new List<Message> ();
        protected string _chanelName;

        public string chanelName
        {
            get
            {
                return _chanelName;
            }
            // A new name leaves the old channel and clears its messages, then subscribes under the
            // new name only if the old one was subscribed; assigning the current name does
            // nothing.
            set
            {
                if (_chanelName == value)
                {
                    return;
                }
                bool wasConnected = InChanel();
                DisconnectFromChanel();
                _chanelName = value;
                if (wasConnected)
                {
                    ConnectChanel();
                }
            }
        }

        /// <summary>
        /// True only when the client has a channel of this name; an empty name or no client gives
        /// false.
        /// </summary>
        public bool InChanel()
        {
            if(string.IsNullOrEmpty(_chanelName)){ return false; }
            if (chatClient != null)
            {
                ChatChannel ch = null;
                chatClient.TryGetChannel(_chanelName, out ch);
                return ch != null;
            }
            return false;
        }

        public void ConnectChanel()
        {
            if (chatClient != null)
            {
                if(string.IsNullOrEmpty(_chanelName)){ return; }
                if (!InChanel())
                {
                    // Cleared before subscribing so the new subscription starts from an empty list
                    // instead of appending to old entries.
                    chanelMessages.Clear();
                    // Only the channel whose name matches the region chat name asks for 20 history
                    // messages; others, such as the group channel, ask for none.
                    chatClient.Subscribe(new string[] { _chanelName}, UI.UGUI.RegionSelection.GetRegionChatName().Equals(_chanelName)?CHAT_HISTORY_LENGHT:0);
                }
            }
        }

        /// <summary>
        /// Unsubscribes when subscribed, and in every case clears messages and the name, so
        /// InChanel is false afterwards.
        /// </summary>
        public void DisconnectFromChanel()
        {
            if (InChanel())
            {
                if (chatClient != null)
                {
                    chatClient.Unsubscribe(new string[] { _chanelName });
                }

            }
            chanelMessages.Clear();
            _chanelName = "";
        }

        public void DispatchNewMessages(string[] senders, object[] messages, string chanelName)
        {
            // Each sender pairs with the message at the same index, and the sender overrides the
            // id inside the payload. Trimming the oldest entries before each add keeps at most 51:
            // with 51 stored, one is removed and the new one makes 51 again.
            for (int i = 0; i < senders.Length; i++)
            {
                while (chanelMessages.Count > MAX_MESSAGES_COUNT)
                {
                    chanelMessages.RemoveAt(0);
                }
                Message message = new Message(messages[i]);
                message.userPlayFabId = senders[i];
                chanelMessages.Add(message);
                if (onNewMessage != null)
                {
                    onNewMessage(message, chanelName);
                }
            }
        }

        /// <summary>
        /// Publishes as the logged-in user, with the text in the censored slot and additionalInfo
        /// in the uncensored slot. Nothing is added to chanelMessages here; that list only grows in
        /// DispatchNewMessages.
        /// </summary>
        public void SendMessage(string message, Message.Type messageType = Message.Type.Text, string additionalInfo = "")
        {
            if (chatClient == null || !chatClient.CanChat || string.IsNullOrEmpty(_chanelName))
            {
                Core.Debug.LogError("Can't send channel message! CanChat: " + chatClient?.CanChat + " chanelName: "+ _chanelName);
                return;
            }
            chatClient.PublishMessage(_chanelName, new Message(PlayFabCtrl.UserName, PlayFabCtrl.PlayFabId, message, additionalInfo, messageType).ToFilteredArray(), false);
        }
    }

    public static OnChange onChange;
    public static OnChange onFriendsChange;
    public static OnNewMessage onNewPrivateMessage;
    protected static ChatClientWraper _chatClientWraper = new ChatClientWraper ();
    protected static PhotonChatChanel _publicChatChanel = new PhotonChatChanel ();
    protected static PhotonChatChanel _groupChatChanel = new PhotonChatChanel();
    /// <summary>
    /// Maps a friend's PlayFab id to the List&lt;Message&gt; exchanged with them, holding both sent
    /// and received messages.
    /// </summary>
    protected static Hashtable friendMessages = new Hashtable ();
    /// <summary>
    /// Filled by OnPrivateMessage with the user name from the first unread text or personalized
    /// message per sender; LogOut replaces it with an empty table.
    /// </summary>
    public static Hashtable unreadedMessagesFrom = new Hashtable ();
    /// <summary>
    /// Maps a PlayFab id to its last ChatUserStatus integer; ids not present read as Offline
    /// through GetFriendStatus.
    /// </summary>
    protected static Hashtable friendsStatus = new Hashtable ();

    protected static ChatClient chatClient
    {
        get
        {
            return _chatClientWraper.chatClient;
        }
    }

    public static ChatState state
    {
        get
        {
            if (chatClient == null)
            {
                return ChatState.Uninitialized;
            } else
            {
                return chatClient.State;
            }
        }
    }

    /// <summary>
    /// Ready means connected to the chat front end, the same state that AddFriend waits for.
    /// </summary>
    public static bool IsReady ()
    {
        return state == ChatState.ConnectedToFrontEnd;
    }

    public static string GetChanelsDebug ()
    {
        string str = "";
        if (chatClient == null)
        {
            str += "NO CLIENT!";
            return str;
        }
        str += "\n can chat: " + chatClient.CanChat.ToString();
        str += "\n can state: " + chatClient.State;
        foreach (KeyValuePair<string, ChatChannel> keyValue in chatClient.PublicChannels)
        {
            str += "\n " + keyValue.Key + " :  : " + keyValue.Value.MessageCount;
        }

        return str;
    }

    /// <summary>
    /// Load-test bots never connect; for everyone else the wrapper checks the login data before
    /// connecting.
    /// </summary>
    public static void Connect ()
    {
        if (LoadTestBotsHandler.IsLoadTestBot)
        {
            return;
        }
        _chatClientWraper.Connect ();
    }

    /// <summary>
    /// Leaves the public channel, disconnects and replaces both private-message tables; lists
    /// returned earlier by GetPrivateMessages are not updated after that.
    /// </summary>
    public static void LogOut ()
    {
        _publicChatChanel.DisconnectFromChanel();
        if (chatClient != null)
        {
            chatClient.Disconnect();
        }
        friendMessages = new Hashtable();
        unreadedMessagesFrom = new Hashtable();
    }

    /// <summary>
    /// A listener's exception is logged here so that it does not escape into the connection
    /// callback that raised the change.
    /// </summary>
    protected static void ProcessChange ()
    {
        try
        {
            if (onChange != null)
            {
                onChange();
            }
        } catch (Exception e)
        {
            Core.Debug.LogError(e);
        }
    }

    /// <summary>
    /// Sets online or playing status, leaves the public channel in any in-game state and rejoins it
    /// otherwise, then re-evaluates the group channel, whose name follows the current group.
    /// </summary>
    void OnGameStateChanged (GameState.State state)
    {
        if (state == GameState.State.InMenu)
        {
            chatClient.SetOnlineStatus(ChatUserStatus.Online);
        } else
        {
            chatClient.SetOnlineStatus(ChatUserStatus.Playing);
        }

        if (GameState.AnyIngameState())
        {
            _publicChatChanel.DisconnectFromChanel();
        } else
        {
            ConnectToPublicChanel();
        }

        ConnectToGroupChanel();
    }

    void Start ()
    {
        This = this;
        // Init runs before the GameState subscription, so OnGameStateChanged, which uses
        // chatClient without a null check, finds a client.
        _chatClientWraper.Init();
        GameState.onStateChanged += OnGameStateChanged;
        onNewPrivateMessage += FriendsPanel.OnFriendsListUpdateNotification;
    }

    /// <summary>
    /// This is cleared only while it still points here, so a newer instance that has taken over
    /// keeps its reference.
    /// </summary>
    void OnDestroy ()
    {
        _chatClientWraper.Disconnect();
        if (This == this)
        {
            This = null;
        }
        GameState.onStateChanged -= OnGameStateChanged;
    }

    void Update()
    {
        // The chat client does its network work only when serviced, so this per-frame call is what
        // sends data and raises the listener callbacks.
        _chatClientWraper.Service();
    }

    /// <summary>
    /// Pausing drops the connection; a reconnect comes from the wrapper's OnDisconnected once the
    /// client reports the disconnect.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause && chatClient != null)
        {
            chatClient.Disconnect();
        }
    }

    public static PhotonChatChanel publicChatChanel
    {
        get
        {
            return _publicChatChanel;
        }
    }

    /// <summary>
    /// Setting the name first leaves any previous regional channel; ConnectChanel then subscribes
    /// unless already in it. In menu states the friend list is refreshed as well.
    /// </summary>
    public void ConnectToPublicChanel ()
    {
        _publicChatChanel.chanelName = UI.UGUI.RegionSelection.GetRegionChatName();
        _publicChatChanel.ConnectChanel();
        if (GameState.AnyMenuState())
        {
            PlayFabFriendsCtrl.UpdateFriendList(false, null);
        }
    }

    protected void DisconnectFromPublicChanel ()
    {
        _publicChatChanel.DisconnectFromChanel();
    }

    public static PhotonChatChanel GroupChatChanel
    {
        get
        {
            return _groupChatChanel;
        }
    }

    protected void ConnectToGroupChanel()
    {
        // The group channel is named after the owner's PlayFab id. With no group the name becomes empty,
        // which leaves the old group channel and subscribes to nothing.
        string name = Core.Client.MatchGroupController.Group == null ? "" : Core.Client.MatchGroupController.Group.OwnerPlayFabId;
        _groupChatChanel.chanelName = name;

        _groupChatChanel.ConnectChanel();
    }

    protected void DisconnectFromGroupChanel()
    {
        _groupChatChanel.DisconnectFromChanel();
    }

    /// <summary>
    /// Only text and personalized messages are stored under the recipient, matching what
    /// OnPrivateMessage stores, so a conversation holds both sides; invites and other types are
    /// sent without a local copy. Needs a created client and a live This.
    /// </summary>
    public static void SendPrivateMessage (string toUserPlayFabId, string message, Message.Type type = Message.Type.Text, string additionalInfo = "")
    {
        Message msg = new Message (PlayFabCtrl.UserName, PlayFabCtrl.PlayFabId, message, additionalInfo, type);
        chatClient.SendPrivateMessage(toUserPlayFabId, msg.ToFilteredArray());
        if (type == Message.Type.Text || type == Message.Type.PersonalizedMessage)
        {
            This.SavePrivateMessage(toUserPlayFabId, msg);
        }
    }

    /// <summary>
    /// Drops messages whose sender matches the local user name or id, so the copy stored at send
    /// time is the only one.
    /// </summary>
    public void OnPrivateMessage (string sender, object message, string channelName)
    {
        if (sender == PlayFabCtrl.UserName || sender == PlayFabCtrl.PlayFabId)
        {
            return;
        }

        // A payload that fails to parse is logged and dropped here, and is not rethrown to the
        // chat client.
        try
        {
            Message msg = new Message (message);
            msg.userPlayFabId = sender;
            Core.Debug.Log("recieve private message = "+msg.uncensoredMessage+" "+msg.censoredMessage);
            if (msg.type == Message.Type.Text || msg.type == Message.Type.PersonalizedMessage)
            {
                SavePrivateMessage(sender, msg);
                // Only the first unread message per sender creates an entry; later ones leave it
                // as it is.
                if (!unreadedMessagesFrom.ContainsKey(sender))
                {
                    unreadedMessagesFrom[sender] = msg.userName;
                }
            }
            if (onNewPrivateMessage != null)
                onNewPrivateMessage(msg);
            // Any private message shows the sender is online, so a stored Offline status is
            // corrected.
            ForceSetOnlineFriendStatus(sender);
        } catch (Exception e)
        {
            Core.Debug.LogError("invalid message!: " + sender + " " + message+ " "+e);
        }
    }

    /// <summary>
    /// Returns the stored list itself, so callers see later additions; an unknown id gets a new
    /// empty list that is not stored.
    /// </summary>
    public static List<Message> GetPrivateMessages(string friendPlayFabId)
    {
        if (friendMessages.ContainsKey(friendPlayFabId))
        {
            return friendMessages[friendPlayFabId] as List<Message>;
        } else
        { 
            return new List<Message>(); 
        }
    }

    /// <summary>
    /// Creates the per-user list on first use; unlike channel lists, these lists have no size cap.
    /// </summary>
    public void SavePrivateMessage(string userPlayFabId, Message msg)
    {
        List<Message> chatMessages;
        if (friendMessages.ContainsKey(userPlayFabId))
        {
            chatMessages = friendMessages[userPlayFabId] as List<Message>;
        } else
        {
            chatMessages = new List<Message>();
            friendMessages[userPlayFabId] = chatMessages;
        }
        chatMessages.Add(msg);
    }

    public static void AddFriend(string friendName)
    {

        AddFriend(new string[]
        {
            friendName
        });
    }

    /// <summary>
    /// Before the front end is reached, the request is retried by a coroutine on This; with no
    /// instance it is dropped.
    /// </summary>
    public static void AddFriend (string[] friends)
    {
        if (friends == null) { return; }

        if (chatClient == null || chatClient.State != ChatState.ConnectedToFrontEnd)
        {

            if (This != null)
            {
                This.StartCoroutine(This.AddFriendCoroutine(friends));
            }
            return;
        }
        chatClient.AddFriends(friends);
    }

    /// <summary>
    /// Polls once a second until connected, then calls AddFriend again with the same names, which
    /// now goes straight to the client.
    /// </summary>
    IEnumerator AddFriendCoroutine (string[] friends)
    {
        while (chatClient == null || chatClient.State != ChatState.ConnectedToFrontEnd)
        {
            yield return new WaitForSeconds(1f);
        }
        AddFriend(friends);
    }

    /// <summary>
    /// Notifies listeners, then applies the current game state, so status and channel subscriptions
    /// are set up again on every connect.
    /// </summary>
    public void OnConnected ()
    {
        ProcessChange();
        OnGameStateChanged(GameState.ActiveState);
    }

    /// <summary>
    /// Set on quit so that OnDisconnected does not notify listeners while the application shuts
    /// down.
    /// </summary>
    protected bool aplicatiIsonQuit=false;

    protected void OnApplicationQuit()
    {
        aplicatiIsonQuit = true;
    }

    public void OnDisconnected ()
    {
        if (aplicatiIsonQuit)
        {
            return;
        }

        ProcessChange();
    }

    /// <summary>
    /// The batch goes by name to the public and group channels, both checked independently; then
    /// every sender known as Offline is raised to Online.
    /// </summary>
    public void OnGetMessages (string channelName, string[] senders, object[] messages)
    {

        if (channelName == _publicChatChanel.chanelName)
        {
            _publicChatChanel.DispatchNewMessages(senders, messages, channelName);
        }
        if (channelName == _groupChatChanel.chanelName)
        {
            _groupChatChanel.DispatchNewMessages(senders, messages, channelName);
        }
        for (int i = 0; i < senders.Length; i++)
        {
            ForceSetOnlineFriendStatus(senders[i]);
        }
    }

    /// <summary>
    /// Results pair with channels by index; a failed subscription is retried at once by rejoining
    /// that channel, and successful ones need nothing more.
    /// </summary>
    public void OnSubscribed (string[] channels, bool[] results)
    {
        for (int i = 0; i < channels.Length; i++)
        {
            if (channels[i] == _publicChatChanel.chanelName)
            {
                if (!results [i])
                {
                    ConnectToPublicChanel();
                }
            } else if (channels[i] == _groupChatChanel.chanelName)
            {
                if (!results[i])
                {
                    ConnectToGroupChanel();
                }
            }
        }
    }

    public void OnStatusUpdate (string user, int status, bool gotMessage, object message)
    {
        NewUserStatus(user, status);
    }

    /// <summary>
    /// Only ids already in friendsStatus are touched, so strangers seen in the public channel are
    /// not added, and only an Offline entry is changed.
    /// </summary>
    void ForceSetOnlineFriendStatus(string playFabId)
    {
        if (!friendsStatus.ContainsKey(playFabId))
        {
            return;
        }
        if ((int)friendsStatus[playFabId] == ChatUserStatus.Offline)
        {
            NewUserStatus(playFabId, ChatUserStatus.Online);
        }
    }

    /// <summary>
    /// Every update raises onFriendsChange, even when the status is unchanged.
    /// </summary>
    void NewUserStatus(string user, int status)
    {
        friendsStatus[user] = status;
        if (onFriendsChange != null)
        {
            onFriendsChange();
        }
    }

    public static int GetFriendStatus(string playFabId)
    {
        if (friendsStatus.ContainsKey(playFabId))
        {
            return (int)friendsStatus[playFabId];
        }
        return ChatUserStatus.Offline;
    }

    /// <summary>
    /// Owns the ChatClient and acts as its listener, passing each callback on to This and dropping
    /// it when no instance exists.
    /// </summary>
    protected class ChatClientWraper : IChatClientListener
    {
        public ChatClient chatClient;
        protected bool desiredConnection;
        protected Coroutine _reconnectionCoroutine;

        /// <summary>
        /// Creates the client once; later calls keep the existing one.
        /// </summary>
        public void Init()
        {
            if(chatClient == null)
            {
                chatClient = new ChatClient(this);
            }
        }

        /// <summary>
        /// Returns without connecting when already at the name server, when PlayFab is not logged
        /// in, or when there is no Photon auth token; none of these schedules a retry. Only a
        /// refused Connect call starts the reconnect loop.
        /// </summary>
        public void Connect()
        {
            Init();
            desiredConnection = true;
            if (chatClient.State == ChatState.ConnectedToNameServer)
            {
                return;
            }
            if (!PlayFabCtrl.IsLogged)
            {
                return;
            }
            if (string.IsNullOrEmpty(PlayFabCtrl.PhotonCustomAuthenticationToken))
            {
                return;
            }

            // Custom authentication sends the PlayFab id both as user id and as the username
            // parameter, together with the token.
            AuthenticationValues authenticationValues = new AuthenticationValues(PlayFabCtrl.PlayFabId);

            authenticationValues.AuthType = ExitGames.Client.Photon.Chat.CustomAuthenticationType.Custom;
            authenticationValues.AddAuthParameter("username", PlayFabCtrl.PlayFabId);
            authenticationValues.AddAuthParameter("token", PlayFabCtrl.PhotonCustomAuthenticationToken);
            chatClient.AuthValues = authenticationValues;

            // The AppId is trimmed so stray whitespace in settings cannot change it.
            if (!chatClient.Connect(ChatSettings.Instance.AppId.Trim(), Core.Client.Settings.PlayFabConnectionData.BuildVersion, authenticationValues))
            {
                StartReconnection();
            }
        }

        public void Disconnect ()
        {
            desiredConnection = false;
            if (chatClient != null)
            {
                chatClient.Disconnect();
            }
        }

        public void Service ()
        {
            if (chatClient != null)
            {
                chatClient.Service();
            }

        }

        /// <summary>
        /// Any pending retry is stopped first so that at most one reconnect coroutine runs; the
        /// coroutine lives on This and so needs a live instance.
        /// </summary>
        protected void StartReconnection ()
        {
            if (PhotonChatCtrl.This == null)
            {
                Core.Debug.LogError("Can't reconnect to chat while ChatClientWraper not inited!");
                return;
            }
            if (_reconnectionCoroutine != null)
            {
                PhotonChatCtrl.This.StopCoroutine(_reconnectionCoroutine);
            }
            _reconnectionCoroutine = PhotonChatCtrl.This.StartCoroutine(ReconnectCoroutinue());
        }

        /// <summary>
        /// Waits one second through WaitForRealTime, clears the handle so a later retry starts
        /// fresh, then reconnects unless running as a load-test bot.
        /// </summary>
        IEnumerator ReconnectCoroutinue ()
        {
            yield return PhotonChatCtrl.This.StartCoroutine(CoroutineUtilities.WaitForRealTime(1f));
            _reconnectionCoroutine = null;

            if (!LoadTestBotsHandler.IsLoadTestBot)
            {
                Connect();
            }
        }

        public void DebugReturn (ExitGames.Client.Photon.DebugLevel level, string message)
        {
            PlayFabErrorCtrl.AddDebugMessage("PHOTON CHAT DEBUG: " + message);
        }

        /// <summary>
        /// Notifies This, then schedules a reconnect attempt; with no instance both steps are
        /// skipped.
        /// </summary>
        public void OnDisconnected ()
        {
            if (This == null){
                return;
            }
            This.OnDisconnected();
            StartReconnection();
        }

        public void OnConnected ()
        {
            if (This != null)
            {
                This.OnConnected();
            }
        }

        public void OnChatStateChange (ChatState state)
        {
        }

        public void OnPrivateMessage (string sender, object message, string channelName)
        {
            if (This != null)
            {
                This.OnPrivateMessage(sender, message, channelName);
            }
        }

        public void OnGetMessages (string channelName, string[] senders, object[] messages)
        {
            if (This != null)
            {
                This.OnGetMessages(channelName, senders, messages);
            }
        }

        public void OnSubscribed (string[] channels, bool[] results)
        {
            if (This != null)
            {
                This.OnSubscribed(channels, results);
            }
        }

        public void OnUnsubscribed (string[] channels)
        {
        }

        public void OnStatusUpdate (string user, int status, bool gotMessage, object message)
        {
            if (This != null)
            {
                This.OnStatusUpdate(user, status, gotMessage, message);
            }
        }
    }

    /// <summary>
    /// Text plus optional premium and legendary flags, sent as a one- or two-string array whose
    /// second item is a JSON array of flag codes.
    /// </summary>
    public class PersonalizedMessage
    {
        protected const string CODE_PREMIUM = "P";
        protected const string CODE_LEGEND = "L";

        public bool premium;
        public bool legendary;

        /// <summary>
        /// Null when neither flag is set, otherwise the codes in premium-then-legendary order.
        /// </summary>
        protected string[] GetCodes()
        {
            if (!premium && !legendary)
            {
                return null;
            }
            List<string> toReturn = new List<string>();
            if (premium)
            {
                toReturn.Add(CODE_PREMIUM);
            }
            if (legendary)
            {
                toReturn.Add(CODE_LEGEND);
            }
            return toReturn.ToArray();
        }

        /// <summary>
        /// Only turns flags on: unknown codes are ignored, and flags that are already set stay set.
        /// </summary>
        protected void SetCodes(string[] codes)
        {
            if (codes == null)
            {
                return;
            }
            for (int i = 0; i < codes.Length; i++)
            {
                switch (codes[i])
                {
                    default:
                    break;
                    case CODE_PREMIUM:
                    premium = true;
                    break;
                    case CODE_LEGEND:
                    legendary = true;
                    break;
                }
            }
        }

        public PersonalizedMessage()
        {
        }

        /// <summary>
        /// jsonString becomes the text without parsing, and an empty additionalInfoString leaves
        /// both flags false. If decoding the codes throws, the text becomes "###" and both flags
        /// are reset.
        /// </summary>
        public PersonalizedMessage(string jsonString, string additionalInfoString)
        {
            try
            {
                this.text = jsonString;
                if (additionalInfoString != "")
                {
                    string[] codes = PlayFab.Json.JsonWrapper.DeserializeObject<string[]>(additionalInfoString);
                    SetCodes(codes);
                }
            } catch
            {
                text = "###";
                premium = false;
                legendary = false;
            }
        }

        public string text = "";

        /// <summary>
        /// With premium only, this gives {text, JSON of ["P"]}; with no flags it gives {text}
        /// alone, because GetCodes returns null.
        /// </summary>
        public string[] ToFilteredArray()
        {
            string[] codes = GetCodes();
            int dataLenght = codes == null || codes.Length == 0 ? 1 : 2;
            string[] toReturn = new string[dataLenght];
            toReturn[0] = text;
            if (dataLenght > 1)
            {
                toReturn[1] = PlayFab.Json.JsonWrapper.SerializeObject(codes);
            }
            return toReturn;
        }
    }
}
