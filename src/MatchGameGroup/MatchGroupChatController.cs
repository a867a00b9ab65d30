/*
 * Translates group-management chat traffic into typed events, and typed events back into chat
 * messages. Incoming messages arrive through two static hooks on PhotonChatCtrl: the
 * private-message callback and the shared group channel. Each handler keeps only Group-type
 * messages, parses the body as a flat string dictionary and switches on its "code" entry to build
 * the matching event object and raise the C# event. The Send methods run the other way: they build
 * an event object, serialize it and post it either privately to one player (often the group owner)
 * or to the whole group channel. Dispatch splits by transport. Invite, kick, status, equipment and
 * leave codes are handled only by the private handler, while player updates, server info and
 * matchmaking status are handled only by the channel handler.
 */
using System;
using MatchGameGroup.GroupEvents;
using static PhotonChatCtrl;
using PlayFab.Json;

namespace MatchGameGroup
{
    public class MatchGroupChatController
    {
        public const string GROUP_CHAT_CODE = "code"; //Every group chat massage should contain this key, that mapping onto one of the codes below
      
        // Code for requesting to another player to join group
        public const string CODE_INVITE = "I";
        // Code for cancelling a sent invite
        public const string CODE_CANCEL_INVITE = "CI"; 
        // Code for request from joined player to denial invite
        public const string CODE_DENIAL_INVITE = "DI";
        // Code for accept request from another player to join group
        public const string CODE_ACCEPT_INVITE = "AI";
        // Code for kick player from group
        public const string CODE_KICK = "CK";
        // Code for player request to leave group
        public const string CODE_LEAVE = "LV";
        public const string CODE_GROUP_INFO_ACCES = "GA";
        public const string CODE_GROUP_INFO_RESPONSE = "GR";
        public const string CODE_GROUP_PLAYER_EQUIPMENT = "PE";
        //Code for players list update
        public const string CODE_GROUP_PLAYERS_UPDATE = "PU";
        /// <summary>
        /// Sent with no payload beyond the code, and receivers raise OnEquipmentRequest with no
        /// arguments.
        /// </summary>
        public const string CODE_GROUP_REQUIRE_EQUIPMENT = "RE";
        public const string CODE_GROUP_STATUS = "GS";
        public const string CODE_SERVER_INFO = "SI";
        public const string CODE_MATCHMAKING_STATUS_CHANGED = "MS";

        /// <summary>
        /// Events with a payload carry an object built from the received dictionary. OnLeaveEvent
        /// and OnEquipmentRequest carry nothing because their messages hold only the code. Nothing
        /// is queued, so messages that arrive before a listener subscribes are not replayed.
        /// </summary>
        public event Action<InviteToGroupEvent> OnInviteEvent;
        public event Action<KickEvent> OnKickEvent;
        public event Action<ChangeMemberStatusRequestEvent> OnChangeMemberStatusRequestEvent;
        public event Action<NewPlayerEquipmentEvent> OnNewPlayerEquipmentEvent;
        public event Action OnLeaveEvent;
        public event Action OnEquipmentRequest;
        public event Action<DenialInviteEvent> OnDenialInviteEvent;
        public event Action<CancelInviteEvent> OnCancelInviteEvent;
        public event Action<GroupInfoEvent> OnGroupInfoEvent;
        public event Action<MatchMakingStatusEvent> OnMatchMakingStatusEvent;
        public event Action<ServerInfoEvent> OnServerInfoEvent;

        /// <summary>
        /// Hooks both handlers into the static PhotonChatCtrl sources at construction, so events
        /// start firing as soon as an instance exists. Each instance created adds another pair of
        /// subscriptions to the same sources.
        /// </summary>
        public MatchGroupChatController()
        {
            PhotonChatCtrl.onNewPrivateMessage += this.OnNewPrivateMessage;
            PhotonChatCtrl.GroupChatChanel.onNewMessage += OnNewGroupMessage;
        }

        /// <summary>
        /// Handles one-to-one messages. The channel argument is not read.
        /// </summary>
        protected void OnNewPrivateMessage(Message msg, string chanel = "")
        {
            // Messages of any other type are ignored here.
            if (msg.type != Message.Type.Group ) 
                return;
            // For example, a body whose "code" entry is "CK" becomes a KickEvent built from the
            // whole dictionary. A null result or a dictionary without the code key is logged and
            // dropped.
            var dataResult = JsonWrapper.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(msg.uncensoredMessage);
            if (dataResult == null || !dataResult.ContainsKey(GROUP_CHAT_CODE))
            {
                Core.Debug.LogErrorGroup("Can't deserialize invite message: " + msg.uncensoredMessage);
                return;
            }
            // The try covers both building the event from the dictionary and running the
            // subscribers. A missing field or a throwing listener is therefore logged instead of
            // escaping into the chat callback. A throw in one subscriber also skips any later
            // subscribers of that event.
            try
            {
                switch (dataResult[GROUP_CHAT_CODE])
                {
                    case CODE_INVITE:
                        Core.Debug.LogGroup("Receive Group event: InviteToGroupEvent");
                        OnInviteEvent?.Invoke(new InviteToGroupEvent(dataResult));
                        break;
                    case CODE_DENIAL_INVITE:
                        Core.Debug.LogGroup("Receive Group event: DenialInviteEvent");
                        OnDenialInviteEvent?.Invoke(new DenialInviteEvent(dataResult));
                        break;
                    case CODE_CANCEL_INVITE:
                        Core.Debug.LogGroup("Receive Group event: CancelInviteEvent");
                        OnCancelInviteEvent?.Invoke(new CancelInviteEvent(dataResult));
                        break;
                    case CODE_KICK:
                        Core.Debug.LogGroup("Receive Group event: KickEvent");
                        OnKickEvent?.Invoke(new KickEvent(dataResult));
                        break;
                    case CODE_GROUP_PLAYER_EQUIPMENT:
                        Core.Debug.LogGroup("Receive Group event: NewPlayerEquipmentEvent");
                        OnNewPlayerEquipmentEvent?.Invoke(new NewPlayerEquipmentEvent(dataResult));
                        break;
                    case CODE_GROUP_REQUIRE_EQUIPMENT:
                        Core.Debug.LogGroup("Receive Group event: EquipmentRequest");
                        OnEquipmentRequest?.Invoke();
                        break;
                    case CODE_GROUP_STATUS:
                        Core.Debug.LogGroup("Receive Group event: ChangeMemberStatusRequestEvent");
                        OnChangeMemberStatusRequestEvent?.Invoke(new ChangeMemberStatusRequestEvent(dataResult));
                        break;
                    case CODE_LEAVE:
                        Core.Debug.LogGroup("Receive Group event: LeaveEvent");
                        OnLeaveEvent?.Invoke();
                        break;
                    // Codes this handler does not list, including the ones meant for the group
                    // channel, are dropped silently.
                    default: break;
                }
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorGroup("Group PrivateMessage Handle error: " + e);
            }
        }

        /// <summary>
        /// Uses the same parsing and guards as the private handler, but for messages broadcast on
        /// the group channel, which carry group-wide state.
        /// </summary>
        protected void OnNewGroupMessage(Message msg, string chanel = "")
        {
            if (msg.type != Message.Type.Group )
                return;
            var dataResult = JsonWrapper.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(msg.uncensoredMessage);
            if (dataResult == null || !dataResult.ContainsKey(GROUP_CHAT_CODE))
            {
                Core.Debug.LogErrorGroup("Can't deserialize invite message: " + msg.uncensoredMessage);
                return;
            }
            try
            {
                switch (dataResult[GROUP_CHAT_CODE])
                {
                    case CODE_GROUP_PLAYERS_UPDATE:
                        Core.Debug.LogGroup("Receive Group event: GroupInfoEvent");
                        OnGroupInfoEvent?.Invoke(new GroupInfoEvent(dataResult));
                        break;
                    case CODE_SERVER_INFO:
                        Core.Debug.LogGroup("Receive Group event: ServerInfoEvent");
                        OnServerInfoEvent?.Invoke(new ServerInfoEvent(dataResult));
                        break;
                    case CODE_MATCHMAKING_STATUS_CHANGED:
                        Core.Debug.LogGroup("Receive Group event: MatchMakingStatusEvent");
                        OnMatchMakingStatusEvent?.Invoke(new MatchMakingStatusEvent(dataResult));
                        break;
                    // Private-only codes arriving on the channel fall through here and are
                    // ignored.
                    default: break;
                }
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorGroup("Group GroupMessage Handle error: " + e);
            }
        }

        /// <summary>
        /// Sends an invite for the given team privately to one player, whose private handler turns
        /// it into OnInviteEvent.
        /// </summary>
        public void InvitePlayer(string playFabId, Core.Team teamId)
        {
            InviteToGroupEvent msg = new InviteToGroupEvent(teamId);
            PhotonChatCtrl.SendPrivateMessage(playFabId, String.Empty, Message.Type.Group, msg.Serialize());
        }

        /// <summary>
        /// Broadcasts the server currently held by the server controller, so every member receives
        /// it through OnServerInfoEvent.
        /// </summary>
        public void SendServerInfo()
        {
            ServerInfoEvent msg = new ServerInfoEvent(Core.SharedSingletons.NetworkController.ServerController.CurrentServer);
            PhotonChatCtrl.GroupChatChanel.SendMessage("", Message.Type.Group, msg.Serialize());
        }

        /// <summary>
        /// Declines an invite by sending the local player's PlayFab id privately back to the given
        /// player.
        /// </summary>
        public void DenialInvite(string toPlayFabId)
        {
            DenialInviteEvent msg = new DenialInviteEvent(SolleTia.BackEnd.PlayFabCtrl.PlayFabId);
            PhotonChatCtrl.SendPrivateMessage(toPlayFabId, "", Message.Type.Group, msg.Serialize());
        }

        /// <summary>
        /// Withdraws an invite by sending the local user name together with the group name that
        /// MatchGroup.ChangeOwnerIdToGroupName derives from the local PlayFab id.
        /// </summary>
        public void SendCancelInviteMsg(string playFabId)
        {
            CancelInviteEvent msg = new CancelInviteEvent(SolleTia.BackEnd.PlayFabCtrl.UserName, MatchGroup.ChangeOwnerIdToGroupName(SolleTia.BackEnd.PlayFabCtrl.PlayFabId));
            PhotonChatCtrl.SendPrivateMessage(playFabId, "", Message.Type.Group, msg.Serialize());
        }


        /// <summary>
        /// The payload names the sender by the local PlayFab id. The target receives it as
        /// OnKickEvent.
        /// </summary>
        public void SendKickToPlayer(string playFabId)
        {
            KickEvent msg = new KickEvent(SolleTia.BackEnd.PlayFabCtrl.PlayFabId);
            PhotonChatCtrl.SendPrivateMessage(playFabId, "", Message.Type.Group, msg.Serialize());
        }

        /// <summary>
        /// Sends the local player's equipment to the group owner only. It is the counterpart of the
        /// request sent by SendRequireEquipment.
        /// </summary>
        public void SendEquipmentToGroupOwner()
        {
            NewPlayerEquipmentEvent msg = NewPlayerEquipmentEvent.GetLocal();
            PhotonChatCtrl.SendPrivateMessage(Core.Client.MatchGroupController.Group.OwnerPlayFabId, "", Message.Type.Group, msg.Serialize());
        }

        /// <summary>
        /// Broadcasts the locally built group info to the whole channel rather than to single
        /// players.
        /// </summary>
        public void SendGroupInfo()
        {
            GroupInfoEvent msg = GroupInfoEvent.GetLocal();
            PhotonChatCtrl.GroupChatChanel.SendMessage("", Message.Type.Group, msg.Serialize());
        }

        /// <summary>
        /// Asks every other member to reply with their equipment. The payload is serialized once
        /// and reused for each recipient, and the local player is skipped, so a group of three
        /// sends two messages.
        /// </summary>
        public void SendRequireEquipment()
        {
            EmptyGroupChatEvent msg = new EmptyGroupChatEvent(CODE_GROUP_REQUIRE_EQUIPMENT);
            string serializedData = msg.Serialize();
            foreach (MatchGroupPlayer player in Core.Client.MatchGroupController.Group.Players)
            {
                if (player.PlayFabId != SolleTia.BackEnd.PlayFabCtrl.PlayFabId)
                {
                    PhotonChatCtrl.SendPrivateMessage(player.PlayFabId, "", Message.Type.Group, serializedData);
                }
            }
        }

        /// <summary>
        /// Status changes go only to the owner, who receives them as
        /// OnChangeMemberStatusRequestEvent.
        /// </summary>
        public void ChangeMemberStatus(MatchGroupPlayer.MembersStatus myNewStatus)
        {
            ChangeMemberStatusRequestEvent msg = new ChangeMemberStatusRequestEvent(myNewStatus);
            PhotonChatCtrl.SendPrivateMessage(Core.Client.MatchGroupController.Group.OwnerPlayFabId, "", Message.Type.Group, msg.Serialize());
        }
        /// <summary>
        /// Leaving is a private request to the owner carrying only the LV code.
        /// </summary>
        public void SendLeaveGroup()
        {
            EmptyGroupChatEvent msg = new EmptyGroupChatEvent(CODE_LEAVE);
            PhotonChatCtrl.SendPrivateMessage(Core.Client.MatchGroupController.Group.OwnerPlayFabId, "", Message.Type.Group, msg.Serialize());
        }

        /// <summary>
        /// Broadcasts whether matchmaking started or stopped, together with the local id and the
        /// requested match type taken from the expected match data.
        /// </summary>
        public void SendMatchMakingStatus(bool start)
        {
            MatchMakingStatusEvent msg = new MatchMakingStatusEvent(SolleTia.BackEnd.PlayFabCtrl.PlayFabId,
                                                                    start,
                                                                    Core.SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.RequestedMatchType);
            PhotonChatCtrl.GroupChatChanel.SendMessage("", Message.Type.Group, msg.Serialize());
        }
    }
}
