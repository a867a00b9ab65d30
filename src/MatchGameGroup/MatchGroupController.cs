/*
 * Keeps the local player's view of a matchmaking party in step with PlayFab group data and a
 * Photon group chat channel, and turns chat and PlayFab callbacks into local state changes and
 * outgoing messages. MatchGroupController holds one MatchGroup whose joined Players and invited
 * ExpectedPlayers are updated from invites, kicks, equipment messages and the owner's group-info
 * broadcasts. The owner acts as the hub: members send their equipment to the owner, and the owner
 * rebroadcasts the whole roster. Friend-status changes and a five-second realtime timer drive the
 * checks that kick offline members or leave when the owner drops. MatchGroupPlayer holds one
 * member's data and raises a static event when a member's ready status actually changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.GameLogic.SessionFinisher;
using Core.Matchmake;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;

namespace MatchGameGroup
{
    /// <summary>
    /// All wiring happens in the constructor, so one instance must exist before any chat or PlayFab
    /// group events arrive; Group stays null until a player's basic data loads, and becomes null
    /// again on logout.
    /// </summary>
    public class MatchGroupController
    {
        /// <summary>
        /// Delay before CheckIfPlayerDisconnected runs after a status change, a join or new group
        /// info.
        /// </summary>
        private const float WAITING_GROUP_MEMBERS_SECONDS = 5f;
        /// <summary>
        /// Key in the user's read-only PlayFab data that ReEnterGroup reads to rejoin an earlier
        /// group.
        /// </summary>
        private const string GROUP_READONLY_DATA_NAME = "lastGroupId";

        public MatchGroup Group { get; private set; }

        /// <summary>
        /// Counts invited players as well as joined ones: only yourself gives 1, so false, while
        /// yourself plus one pending invite gives 2, so true.
        /// </summary>
        public bool IsInGroup
        {
            get { return Group != null && (Group.Players.Count + Group.ExpectedPlayers.Count) > 1; }
        }

        /// <summary>
        /// True only when both Team0 and Team1 have at least one joined or invited member, such as
        /// a 2-against-1 party.
        /// </summary>
        public bool IsCustomGame
        {
            get { return IsInGroup && (CountMembersInTeam(Team.Team0) != 0 && CountMembersInTeam(Team.Team1) != 0); }
        }

        public bool IsMasterOfGroup
        {
            get { return Group != null && Group.OwnerPlayFabId == PlayFabCtrl.PlayFabId; }
        }

        public bool IsAllInMatchGroup
        {
            get { return Group != null && Group.IsAllInMatchGroup(); }
        }

        private readonly MatchGroupPlayFabController matchGroupPlayFabController = new MatchGroupPlayFabController();
        private readonly MatchGroupChatController matchGroupChatController = new MatchGroupChatController();

        public event Action OnPlayerEnterInGroup;
        public event Action OnPlayerLeaveGroup;
        public event Action<string> OnKickPlayerFromGroup;
        public event Action<GroupEvents.InviteToGroupEvent> OnInviteEvent;
        public event Action OnGroupStateChanged;

        /// <summary>
        /// Subscribes to chat, PlayFab, equipment, friend, login, server and matchmaking events; no
        /// handler is ever unsubscribed, so the instance lives as long as those static sources.
        /// </summary>
        public MatchGroupController()
        {
            matchGroupChatController.OnChangeMemberStatusRequestEvent += HandleChangeMemberStatusRequestEvent;
            matchGroupChatController.OnKickEvent += HandleKickEvent;
            matchGroupChatController.OnNewPlayerEquipmentEvent += HandleOnNewPlayerEquipmentEvent;
            matchGroupChatController.OnLeaveEvent += HandleLeaveEvent;
            matchGroupChatController.OnEquipmentRequest += HandleEquipmentRequest;
            matchGroupChatController.OnDenialInviteEvent += HandleDenialInvite;
            matchGroupChatController.OnInviteEvent += HandleInviteToGroupEvent;
            matchGroupChatController.OnCancelInviteEvent += HandleCancelInviteEvent;
            matchGroupChatController.OnGroupInfoEvent += HandleGroupInfoEvent;
            matchGroupChatController.OnMatchMakingStatusEvent += HandlerMatchMakingStatusEvent;
            matchGroupChatController.OnServerInfoEvent += HandlerServerInfoEvent;

            matchGroupPlayFabController.OnPlayerEnterInGroup += HandlePlayerEnterInGroup;
            matchGroupPlayFabController.OnPlayerLeaveGroup += HandlePlayerLeaveGroup;
            matchGroupPlayFabController.OnKickPlayerFromGroup += HandleKickPlayerFromGroup;
            matchGroupPlayFabController.OnNewGroupInfo += HandleNewGroupInfo;

            PlayFabEquipmentCtrl.onUpdateEquipment += SendUpdateEquipment;

            PhotonChatCtrl.onFriendsChange += OnFriendsChange;
            PlayFabCtrl.onLoadBasic += ReEnterGroup;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            SharedSingletons.NetworkController.ServerController.OnChangeServerEndPoint += OnChangeCurrentServer;
            SharedSingletons.NetworkController.MatchmakingController.OnChangeActive += OnChangeMatchMakingActive;
        }

        public void DenialInvite(string toPlayFabId)
        {
            matchGroupChatController.DenialInvite(toPlayFabId);
        }

        /// <summary>
        /// Leaves any current party before joining: an owner kicks everyone, a member only
        /// announces its leave.
        /// </summary>
        public void AcceptInvite(string groupOwnerId, Team teamId, string ownerName)
        {
            if (IsInGroup)
            {
                if (IsMasterOfGroup)
                    KickAllPlayersFromGroup();
                else
                    matchGroupChatController.SendLeaveGroup();
            }

            // The owner's friend status must equal 2 here; otherwise the invite is dropped and a
            // solo group is rebuilt in its place.
            if (PhotonChatCtrl.GetFriendStatus(groupOwnerId) != 2)
            {
                Debug.LogGroup("Group owner was disconnected! Denial invite.");
                CreateEmptyGroup();
                return;
            }

            try
            {
                // The owner is added with no equipment, status 0, team NotSetted and rank 0 as a
                // placeholder, to be overwritten by the owner's later group-info broadcast.
                Group.PushPlayer(groupOwnerId, ownerName, null, 0, Team.NotSetted, 0, 
                    PlayFabUserInfoCtrl.currentLevel);
                PushSelfToGroup(teamId);
                // Group name is derived from the owner id, the same name that EnterInGroup
                // receives.
                Group.ChangeGroupName(MatchGroup.ChangeOwnerIdToGroupName(groupOwnerId));

                matchGroupPlayFabController.EnterInGroup(MatchGroup.ChangeOwnerIdToGroupName(groupOwnerId),
                    teamId, ownerName);
            }
            catch (Exception e)
            {
                // Failures are only logged, so the local Group may be left partly filled.
                Debug.LogErrorGroup($"MatchGroupNet error: {e}");
            }
        }

        public void LeaveGroup()
        {
            matchGroupPlayFabController.LeaveGroup();
        }

        public void ChangeMemberStatus(MatchGroupPlayer.MembersStatus memberStatus)
        {
            matchGroupChatController.ChangeMemberStatus(memberStatus);
            // Restarts the disconnect timer so members are rechecked five seconds after the status
            // change.
            StartWaitForGroupMembers(WAITING_GROUP_MEMBERS_SECONDS);
        }

        private void OnChangeMatchMakingActive(bool active)
        {
            // Runs only in a party and outside a match; in-game matchmaking flips are not relayed.
            if(!IsInGroup)
                return;
            if(GameState.AnyIngameState())
                return;
            
            // When matchmaking stops, a member drops back to not ready both in the group and on
            // the match button; the owner keeps its status.
            if (!active
                && !IsMasterOfGroup)
            {
                ChangeMemberStatus(MatchGroupPlayer.MembersStatus.notReady);
                MatchButtonController.ForceSetNotReadyStatus();
            }
            
            // Every remaining case is broadcast, so the other members mirror the start or stop in
            // HandlerMatchMakingStatusEvent.
            matchGroupChatController.SendMatchMakingStatus(active);
        }

        public void SendUpdateEquipment()
        {
            // Only joined players count here, so a group of yourself plus pending invites sends
            // nothing.
            if (Group == null || Group.Players.Count <= 1)
                return;

            // The owner rebroadcasts the whole roster; a member sends only to the owner, who
            // rebroadcasts after HandleOnNewPlayerEquipmentEvent.
            if (IsMasterOfGroup)
                matchGroupChatController.SendGroupInfo();
            else
                matchGroupChatController.SendEquipmentToGroupOwner();
        }

        /// <summary>
        /// Example: party {me, A, B} with results for me and A only marks B, who is then kicked
        /// through PlayFab.
        /// </summary>
        public void TryKickDisconnectedPlayersOnFinishGame(List<FinishGameData> gameResults)
        {
            if (Group == null || !IsInGroup)
                return;

            List<MatchGroupPlayer> needRemoveMembers = new List<MatchGroupPlayer>();
            bool find = false;
            foreach (var member in Group.Players)
            {
                if (member.PlayFabId == PlayFabCtrl.PlayFabId) 
                    continue;
                
                foreach (var gameResult in gameResults)
                {
                    find = true;
                    if (gameResult.PlayFabId != member.PlayFabId) 
                        continue;
                    find = false;
                    break;
                }

                if (find)
                    needRemoveMembers.Add(member);
            }

            // If the owner is among the missing, the local player leaves instead and no further
            // kicks are made.
            foreach (var member in needRemoveMembers)
            {
                if (Group.OwnerPlayFabId == member.PlayFabId)
                {
                    LeaveGroup();
                    return;
                }

                Debug.LogGroup("Kick player from group: " + member.Name);
                matchGroupPlayFabController.KickPlayerFromGroup(member.PlayFabId);
            }
        }

        /// <summary>
        /// Every caller uses the same coroutine name, so all waits go through one named slot in the
        /// coroutines controller.
        /// </summary>
        public void StartWaitForGroupMembers(float waitingTime)
        {
            SharedSingletons.CoroutinesController.StartSingletonCoroutine("waitForMembersCoroutine",
                WaitForMembersInGroupCoroutine(waitingTime));
        }

        /// <summary>
        /// Creates the group if needed and adds the local player as not ready, on Team0 unless
        /// another team is given.
        /// </summary>
        public void PushSelfToGroup(Team teamId = Team.Team0)
        {
            if (Group == null)
                Group = new MatchGroup();
            Group.PushPlayer(PlayFabCtrl.PlayFabId, 
                PlayFabCtrl.UserName, 
                EquipmentManager.GetEquipment(),
                (int)MatchGroupPlayer.MembersStatus.notReady, teamId, 
                PlayFabUserInfoCtrl.rank, PlayFabUserInfoCtrl.currentLevel);
        }

        public void UpdatePlayerName(string playfabId, string newName)
        {
            if (string.IsNullOrEmpty(playfabId) || string.IsNullOrEmpty(newName))
                return;
            
            if(Group == null)
                return;
            
            MatchGroupPlayer player = GetPlayer(playfabId);
            if (player == null)
                return;
            
            // Re-pushes every stored field with only the name replaced.
            Group.PushPlayer(player.PlayFabId, 
                newName, 
                player.Equipment,
                (int) player.MemberStatus, 
                player.TeamId, 
                player.Rank, 
                player.Level);
        }

        /// <summary>
        /// Joined players are searched before invited ones, so a joined entry wins when both lists
        /// hold the same id; returns null with no group or no match.
        /// </summary>
        public MatchGroupPlayer GetPlayer(string playFabId)
        {
            if (Group == null)
                return null;

            var retPlayer = Group.Players.FirstOrDefault(player => player.PlayFabId == playFabId);
            if (retPlayer != null)
                return retPlayer;
            
            return Group.ExpectedPlayers.FirstOrDefault(player => player.PlayFabId == playFabId);
        }

        /// <summary>
        /// After each removal the scan restarts through recursion and returns at once, so the
        /// foreach never keeps iterating a list it has just changed.
        /// </summary>
        public void RemoveUnnecessaryMembers(string[] membersIds)
        {
            foreach (var member in Group.Players)
            {
                bool inGroup = false;
                foreach (var id in membersIds)
                {
                    if (member.PlayFabId != id)
                        continue;
                    inGroup = true;
                    break;
                }

                if (!inGroup)
                {
                    Group.RemovePlayer(member);
                    RemoveUnnecessaryMembers(membersIds);
                    return;
                }
            }
        }

        /// <summary>
        /// Checks joined and invited members alike; an empty group returns true.
        /// </summary>
        public bool AllMembersFromOneTeam(Team myTeamId)
        {
            foreach (var player in Group.Players)
                if (player.TeamId != myTeamId)
                    return false;

            foreach (var player in Group.ExpectedPlayers)
                if (player.TeamId != myTeamId)
                    return false;
            
            return true;
        }

        public MatchGroupPlayer.MembersStatus? GetLocalPlayerMemberStatus()
        {
            return GetPlayer(PlayFabCtrl.PlayFabId)?.MemberStatus;
        }

        /// <summary>
        /// Adds joined and invited members on the given team; Group must not be null.
        /// </summary>
        public int CountMembersInTeam(Team teamId)
        {
            return Group.Players.Count(p => p.TeamId == teamId) + Group.ExpectedPlayers.Count(p => p.TeamId == teamId);
        }

        /// <summary>
        /// Returns the highest rank among joined players, or the local rank when there is no group;
        /// an empty Players list yields 0.
        /// </summary>
        public int GetMaxFullRank()
        {
            int maxRank = 0;
            if (Group?.Players == null)
                return PlayFabUserInfoCtrl.rank;

            foreach (var player in Group.Players)
                if (maxRank < player.Rank)
                    maxRank = player.Rank;

            return maxRank;
        }

        /// <summary>
        /// Same scan as GetMaxFullRank but for level, falling back to the local current level when
        /// there is no group.
        /// </summary>
        public int GetMaxLevel()
        {
            int maxLevel = 0;
            if (Group?.Players == null)
                return PlayFabUserInfoCtrl.currentLevel;

            foreach (var player in Group.Players)
                if (maxLevel < player.Level)
                    maxLevel = player.Level;

            if (maxLevel == -1)
                return PlayFabUserInfoCtrl.currentLevel;

            return maxLevel;
        }

        /// <summary>
        /// The friend's name is turned into a PlayFab id through the friends list; unknown names
        /// and friends whose status is not 2 are ignored.
        /// </summary>
        public void InvitePlayer(string friendName, Team team, Action inviteErrorCallback = null)
        {
            if (string.IsNullOrEmpty(friendName))
                return;

            string friendId = PlayFabFriendsCtrl.UserNameToPlayfabId(friendName);

            if (string.IsNullOrEmpty(friendId))
                return;

            if (PhotonChatCtrl.GetFriendStatus(friendId) == 2)
            {
                // While still alone, the chat channel named after the owner id is joined first so
                // the invite and later replies share one channel.
                if (!IsInGroup)
                {
                    PhotonChatCtrl.GroupChatChanel.chanelName = Group.OwnerPlayFabId;
                    PhotonChatCtrl.GroupChatChanel.ConnectChanel();
                }
                // The friend is tracked as a not-ready expected player until they accept, deny or
                // are cancelled.
                Group.AddExpectedPlayer(friendId, friendName, team, (int) MatchGroupPlayer.MembersStatus.notReady);
                matchGroupChatController.InvitePlayer(friendId, team);
            }
        }

        public void KickAllPlayersFromGroup()
        {
            if (Group == null)
                return;

            foreach (var expectedPlayer in Group.ExpectedPlayers)
                KickPlayer(expectedPlayer.PlayFabId);

            foreach (var groupPlayer in Group.Players)
                if (groupPlayer.PlayFabId != PlayFabCtrl.PlayFabId)
                    KickPlayer(groupPlayer.PlayFabId);
        }

        /// <summary>
        /// An invited player gets a cancel message and is dropped from ExpectedPlayers; a joined
        /// player other than yourself is kicked both over chat and in PlayFab, and kicking yourself
        /// means leaving.
        /// </summary>
        public void KickPlayer(string playFabId)
        {
            if (Group.HasExpectedPlayer(playFabId))
            {
                Debug.LogErrorGroup("Cancel Invite " + playFabId);
                matchGroupChatController.SendCancelInviteMsg(playFabId);
                Group.RemoveExpectedPlayer(playFabId);
            }

            MatchGroupPlayer player = GetPlayer(playFabId);
            if (player != null)
            {
                if (player.PlayFabId != PlayFabCtrl.PlayFabId)
                {
                    matchGroupChatController.SendKickToPlayer(playFabId);
                    matchGroupPlayFabController.KickPlayerFromGroup(playFabId);
                }
                else
                {
                    LeaveGroup();
                }
            }
        }

        public void KickAllExpectedPlayers()
        {
            if (Group == null)
                return;
            foreach (var expectedPlayer in Group.ExpectedPlayers)
                KickPlayer(expectedPlayer.PlayFabId);
            Group.ClearExpectedPlayers();
        }

        /// <summary>
        /// Only joined players other than yourself are checked, each needing full data, a status
        /// other than notReady and friend status 2; a solo group returns true.
        /// </summary>
        public bool IsOthersReadyToMatch()
        {
            foreach (var player in Group.Players)
            {
                if (player.PlayFabId == PlayFabCtrl.PlayFabId)
                    continue;

                if (!player.IsFullyLoaded || player.MemberStatus == 0
                    || PhotonChatCtrl.GetFriendStatus(player.PlayFabId) != 2)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces any current group with a new one holding only the local player on Team0.
        /// </summary>
        private void CreateEmptyGroup()
        {
            Group = new MatchGroup();
            PushSelfToGroup();
        }

        private void OnLogOut()
        {
            Group = null;
        }

        /// <summary>
        /// Only the owner of a party tells members about a server change; members follow it in
        /// HandlerServerInfoEvent.
        /// </summary>
        private void OnChangeCurrentServer()
        {
            if (!IsInGroup || !IsMasterOfGroup)
                return;
            
            matchGroupChatController.SendServerInfo();
        }

        private void HandleInviteToGroupEvent(GroupEvents.InviteToGroupEvent inviteEvent)
        {
            // Ignores the echo of invites this player sent to the channel.
            if (inviteEvent.FromPlayFabId == PlayFabCtrl.PlayFabId)
                return;

            OnInviteEvent?.Invoke(inviteEvent);
        }

        private void HandleCancelInviteEvent(GroupEvents.CancelInviteEvent cancelInviteEvent)
        {
            InvitationsPanel.RemoveInvitation(cancelInviteEvent.FromName, cancelInviteEvent.GroupName);
        }

        private void HandlePlayerEnterInGroup()
        {
            // On joining, the owner gets this player's equipment and the disconnect timer
            // restarts.
            StartWaitForGroupMembers(WAITING_GROUP_MEMBERS_SECONDS);
            matchGroupChatController.SendEquipmentToGroupOwner();

            OnPlayerEnterInGroup?.Invoke();
            OnGroupStateChanged?.Invoke();
        }

        private void HandlePlayerLeaveGroup()
        {
            matchGroupChatController.SendLeaveGroup();

            OnPlayerLeaveGroup?.Invoke();
            OnGroupStateChanged?.Invoke();
            // Clears any expected match data so a stale match is not picked up after leaving.
            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.Reset();
        }

        private void HandleChangeMemberStatusRequestEvent(
            GroupEvents.ChangeMemberStatusRequestEvent requestEvent)
        {
            // Requests about ids that are neither joined nor invited are dropped.
            if (GetPlayer(requestEvent.MemberId) == null)
                return;

            // On success the owner shares the updated roster; on failure a new group is created
            // through PlayFab.
            Action<bool> onFinishCallback = (result) =>
            {
                if (result)
                    matchGroupChatController.SendGroupInfo();
                else
                    //incorrect request. Retry
                    matchGroupPlayFabController.CreateGroup();
            };

            matchGroupPlayFabController.ChangeGroupUserStatus(requestEvent, onFinishCallback);
        }

        private void HandleKickEvent(GroupEvents.KickEvent kickEvent)
        {
            // Only a kick sent by the current owner, and not by yourself, takes effect.
            if (kickEvent.WhoKickPlayfabId == PlayFabCtrl.PlayFabId)
                return;

            if (kickEvent.WhoKickPlayfabId != Group.OwnerPlayFabId)
                return;

            // The kicked player clears pending invites and the invitation state and starts over in
            // a new group.
            InvitationsPanel.DismissAllInvites();
            MatchButtonController.SetInvitationProgressStatus(false);
            matchGroupPlayFabController.CreateGroup();
        }

        private void HandleOnNewPlayerEquipmentEvent(GroupEvents.NewPlayerEquipmentEvent playerEquipEvent)
        {
            // Equipment from unknown ids is ignored, so a stranger in the channel cannot add
            // itself.
            if (GetPlayer(playerEquipEvent.PlayFabId) == null)
                return;

            Group.PushPlayer(playerEquipEvent.PlayFabId,
                playerEquipEvent.Name, playerEquipEvent.Equipment,
                playerEquipEvent.Status, playerEquipEvent.Team, playerEquipEvent.Rank, playerEquipEvent.Level);
            // Rebroadcast so every member receives the new equipment via the owner.
            matchGroupChatController.SendGroupInfo();

            OnGroupStateChanged?.Invoke();
        }

        private void HandleDenialInvite(GroupEvents.DenialInviteEvent denialInviteEvent)
        {
            Group.RemoveExpectedPlayer(denialInviteEvent.FromPlayFabId);
        }

        private void HandleGroupInfoEvent(GroupEvents.GroupInfoEvent groupInfoEvent)
        {
            // Only roster broadcasts from the owner are applied, and the owner ignores its own.
            if (Group.OwnerPlayFabId != groupInfoEvent.FromPlayFabId
                || groupInfoEvent.FromPlayFabId == PlayFabCtrl.PlayFabId)
                return;

            //remove members who disconnected
            RemoveUnnecessaryMembers(groupInfoEvent.PlayerIds);

            // The group-info arrays are read in parallel by index, so each must be at least as
            // long as PlayerIds.
            for (int i = 0; i < groupInfoEvent.PlayerIds.Length; i++)
            {
                Group.PushPlayer(groupInfoEvent.PlayerIds[i],
                    groupInfoEvent.Names[i],
                    groupInfoEvent.Equipments[i],
                    groupInfoEvent.PlayersStatuses[i],
                    (Team) groupInfoEvent.PlayersTeams[i],
                    groupInfoEvent.PlayersRanks[i],
                    groupInfoEvent.PlayersLevels[i]);
            }
        }

        private void HandlerMatchMakingStatusEvent(GroupEvents.MatchMakingStatusEvent matchMakingStatusEvent)
        {
            // Reads state through the shared Core.Client controller rather than this instance.
            if(!Core.Client.MatchGroupController.IsInGroup)
                return;

            if (matchMakingStatusEvent.FromPlayFabId == PlayFabCtrl.PlayFabId)
                return;

            MatchGroupPlayer player = Core.Client.MatchGroupController.GetPlayer(matchMakingStatusEvent.FromPlayFabId);
            // A sender not in the group is only logged; handling continues and its name prints as
            // empty.
            if (player == null)
                Debug.LogErrorGroup("Player who send message is null! id: " + matchMakingStatusEvent.FromPlayFabId);
            
            // Buttons are enabled when another member stops matchmaking and disabled when one
            // starts.
            MatchButtonController.EnableButtonsPlease(!matchMakingStatusEvent.Start);
            Debug.LogGroup("Player " + player?.Name + " " + (matchMakingStatusEvent.Start ? "start" : "stop") + " matchmaking!");
            if (Core.Client.MatchGroupController.IsMasterOfGroup)
            {
                // The owner reacts only to a stop, going back to the menu unless a match is
                // running or a scene is loading.
                if (!matchMakingStatusEvent.Start)
                {
                    if (GameState.AnyIngameState()
                        || Core.Client.ScenesManager.LoadingInProgress)
                    {
                        Debug.LogErrorGroup("Trying leave game in party, when player is already in game. Bad idea. Continue to playing.");
                        return;
                    }
                    Core.Client.ClientController.ExitToMenu();
                    
                    try
                    {
                        // A failure to reach the match button window is logged so the exit already
                        // done still stands.
                        WindowManager.GetWindow<MatchButtonController>().DisableMatchGroup();
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorGroup(e);
                    }
                }
            }
            else if (Group.OwnerPlayFabId == matchMakingStatusEvent.FromPlayFabId)
            {
                if (matchMakingStatusEvent.Start)
                {
                    // The owner's match type, when sent, is shown before matchmaking starts.
                    if (matchMakingStatusEvent.MatchType != null)
                        MatchingUIController.MatchingInfoPanel.SetMatchTypeImageForced(
                            matchMakingStatusEvent.MatchType.Value);
                    Core.Client.ClientController.StartMatchmaking(false);
                }
                else
                {
                    // With a server chosen, matchmaking is only stopped; without one the member
                    // goes back to the menu.
                    if (Core.SharedSingletons.NetworkController.ServerController.CurrentServer != null)
                        Core.Client.ClientController.StopMatchmaking();
                    else
                        Core.Client.ClientController.ExitToMenu();
                }
            }
        }

        private void HandlerServerInfoEvent(GroupEvents.ServerInfoEvent serverInfoEvent)
        {
            // Only members follow the owner's server; the owner's own selection is never
            // overwritten.
            if (IsInGroup
                && !IsMasterOfGroup)
            {
                ServerInfo? serverInfo = serverInfoEvent.GetAsServerInfo();
                if(serverInfo != null)
                {
                    // The server is switched only when it differs, so repeated broadcasts of the
                    // same server cause no reconnect.
                    if(!serverInfo.Value.IsEqualServers(SharedSingletons.NetworkController.ServerController.CurrentServer))
                        SharedSingletons.NetworkController.ServerController.SetServer(serverInfo);
                }
                else
                {
                    // An empty server message sends an in-game member back to the menu; outside a
                    // match it just clears the server.
                    if (GameState.AnyIngameState())
                    {
                        Core.Client.ClientController.ExitToMenu();
                        return;
                    }
                    
                    SharedSingletons.NetworkController.ServerController.SetServer(null);
                }
            }
        }

        private void HandleKickPlayerFromGroup(string playFabId)
        {
            OnKickPlayerFromGroup?.Invoke(playFabId);
            OnGroupStateChanged?.Invoke();
        }

        /// <summary>
        /// A member leaving triggers a fresh fetch of the roster from PlayFab.
        /// </summary>
        private void HandleLeaveEvent()
        {
            matchGroupPlayFabController.GetGroupInfo(Group.Name);
        }

        /// <summary>
        /// Answering the owner's request also refreshes the roster, so the reply matches current
        /// PlayFab data.
        /// </summary>
        private void HandleEquipmentRequest()
        {
            matchGroupChatController.SendEquipmentToGroupOwner();
            matchGroupPlayFabController.GetGroupInfo(Group.Name);
        }

        /// <summary>
        /// The owner asks members for equipment and members send theirs to the owner, each once the
        /// chat is ready.
        /// </summary>
        private void HandleNewGroupInfo()
        {
            SharedSingletons.CoroutinesController.StartSimpleCoroutine(
                IsMasterOfGroup ? SendRequireEquipmentToMembersCoroutine() : SendEquipmentToGroupOwnerCoroutine());

            StartWaitForGroupMembers(WAITING_GROUP_MEMBERS_SECONDS);
            OnGroupStateChanged?.Invoke();
            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.Reset();
        }

        /// <summary>
        /// Waits frame by frame until the chat is ready, then joins the channel named after the
        /// owner id before sending.
        /// </summary>
        private IEnumerator SendEquipmentToGroupOwnerCoroutine()
        {
            while (!PhotonChatCtrl.IsReady())
                yield return null;

            PhotonChatCtrl.GroupChatChanel.chanelName = Group.OwnerPlayFabId;
            PhotonChatCtrl.GroupChatChanel.ConnectChanel();
            matchGroupChatController.SendEquipmentToGroupOwner();
        }

        /// <summary>
        /// Same wait and channel join as SendEquipmentToGroupOwnerCoroutine, but asks every member
        /// for equipment.
        /// </summary>
        private IEnumerator SendRequireEquipmentToMembersCoroutine()
        {
            while (!PhotonChatCtrl.IsReady())
                yield return null;

            PhotonChatCtrl.GroupChatChanel.chanelName = Group.OwnerPlayFabId;
            PhotonChatCtrl.GroupChatChanel.ConnectChanel();
            matchGroupChatController.SendRequireEquipment();
        }

        /// <summary>
        /// Counts down in 0.1 second realtime steps, about 50 steps for the default five seconds,
        /// so pausing the game's time scale does not stretch the wait.
        /// </summary>
        private IEnumerator WaitForMembersInGroupCoroutine(float waitingTime)
        {
            var groupWaitingTime = waitingTime;
            while (groupWaitingTime > 0)
            {
                groupWaitingTime -= 0.1f;
                yield return new WaitForSecondsRealtime(0.1f);
            }

            CheckIfPlayerDisconnected();
        }

        /// <summary>
        /// Runs after basic PlayFab data loads: a solo group is built first, then an earlier group
        /// is fetched if its id is stored, or else a new group is created.
        /// </summary>
        private void ReEnterGroup()
        {
            CreateEmptyGroup();
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(GROUP_READONLY_DATA_NAME))
            {
                matchGroupPlayFabController.GetGroupInfo(
                    PlayFabUserInfoCtrl.userReadOnlyData[GROUP_READONLY_DATA_NAME].Value);
                return;
            }
            matchGroupPlayFabController.CreateGroup();
        }

        /// <summary>
        /// Both checks run before either result is used, so kicks and a leave can happen even when
        /// the abort is then skipped.
        /// </summary>
        private void OnFriendsChange()
        {
            bool masterDisconnected = CheckIfMasterDisconnected();
            bool someoneDisconnected = CheckIfPlayerDisconnected();
            
            if(masterDisconnected)
            {
                // Aborting is skipped while in a match or loading one, to avoid tearing down a
                // game in progress.
                if (GameState.AnyIngameState()
                    || Core.Client.ScenesManager.LoadingInProgress)
                {
                    Debug.LogErrorGroup("Trying to abort matchmaking, when we load game. Skip logic of aborting match.");
                    return;
                }
                MatchButtonController.Instance.OnAbortMatch();
                return;
            }
            
            // Only the owner aborts matchmaking when a member is dropped.
            if(someoneDisconnected
                && IsMasterOfGroup)
            {
                if (GameState.AnyIngameState()
                    || Core.Client.ScenesManager.LoadingInProgress)
                {
                    Debug.LogErrorGroup("Member of party trying to leave it, when we load game. Skip logic of aborting match.");
                    return;
                }
                MatchButtonController.Instance.OnAbortMatch();
            }
        }

        /// <summary>
        /// For a member only: a missing owner entry or an owner not online makes the player leave
        /// and returns true.
        /// </summary>
        private bool CheckIfMasterDisconnected()
        {
            if (Group == null)
                return false;

            if (!IsInGroup || IsMasterOfGroup)
                return false;

            MatchGroupPlayer masterPlayer = GetPlayer(Group.OwnerPlayFabId);
            if (masterPlayer == null || !masterPlayer.IsOnline)
            {
                LeaveGroup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the owner kicks others who are offline or lack full data; members always get false.
        /// </summary>
        private bool CheckIfPlayerDisconnected()
        {
            if (Group == null || !IsInGroup)
                return false;

            bool someoneDisconnected = false;
            if (IsMasterOfGroup)
            {
                foreach (var player in Group.Players)
                {
                    if (player.PlayFabId == PlayFabCtrl.PlayFabId)
                        continue;

                    if (!player.IsFullyLoaded || !player.IsOnline)
                    {
                        Debug.LogGroup("Kick player from party: Name " + player.Name);
                        KickPlayer(player.PlayFabId);
                        someoneDisconnected = true;
                    }
                }

                // If only the owner remains a fresh solo group replaces the old one; otherwise the
                // trimmed roster is broadcast.
                if (Group.Players.Count <= 1)
                    CreateEmptyGroup();
                else
                    matchGroupChatController.SendGroupInfo();
            }

            return someoneDisconnected;
        }
    }

    /// <summary>
    /// One party member's data as carried in the roster and group-info messages; Rank is not set by
    /// the constructor and starts at 0.
    /// </summary>
    [Serializable]
    public class MatchGroupPlayer
    {
        /// <summary>
        /// Static, so a single handler hears status changes for every member instance.
        /// </summary>
        public static event Action<string, MembersStatus> OnMemberStatusChanged;
        
        public string PlayFabId { get; }
        
        public int Level { get; private set; }
        
        public Equipment Equipment { get; private set; }

        public string Name { get; private set; }

        public MembersStatus MemberStatus { get; private set; }

        public Team TeamId { get; private set; }

        public bool IsNeedUpdateVisual { get; set; }
        
        public int Rank { get; set; }

        /// <summary>
        /// A member counts as loaded only once equipment, name and id are all known; owner
        /// placeholders made in AcceptInvite with null equipment are not.
        /// </summary>
        public bool IsFullyLoaded => Equipment != null && !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(PlayFabId);

        /// <summary>
        /// Any friend status other than 0 counts as online.
        /// </summary>
        public bool IsOnline => PhotonChatCtrl.GetFriendStatus(PlayFabId) != 0;

        public MatchGroupPlayer(string playFabId, Equipment equipment, string name, int memberStatus, Team teamId, int level)
        {
            PlayFabId = playFabId;
            Equipment = equipment;
            // An empty name is looked up from the friends list by PlayFab id.
            if (string.IsNullOrEmpty(name))
                name = PlayFabFriendsCtrl.PlayFabIdToUserName(playFabId);
            Name = name;
            MemberStatus = (MembersStatus) memberStatus;
            TeamId = teamId;
            Level = level;
        }

        /// <summary>
        /// Null equipment or an empty name keep the stored values, so partial updates do not wipe
        /// known data.
        /// </summary>
        public void UpdatePlayerInfo(Equipment equipment, string name, int memberStatus, Team teamId, int rank, int level)
        {
            if (equipment != null)
                Equipment = equipment;
            if (!string.IsNullOrEmpty(name))
                Name = name;
            ChangeMemberStatus(memberStatus); 
            TeamId = teamId;
            Rank = rank;
            // The local player's level always comes from the local profile, ignoring the level
            // passed in.
            Level = PlayFabId == PlayFabCtrl.PlayFabId
                ? PlayFabUserInfoCtrl.currentLevel
                : level;
            // Marks the entry so the UI redraws it.
            IsNeedUpdateVisual = true;
        }

        /// <summary>
        /// The int is cast without a range check: 0 maps to notReady, 1 to ready.
        /// </summary>
        public void ChangeMemberStatus(int newStatus)
        {
            MembersStatus nextStatus = (MembersStatus) newStatus;
            // Setting the same status again raises no event.
            if (MemberStatus == nextStatus)
                return;

            MemberStatus = nextStatus;
            OnMemberStatusChanged?.Invoke(PlayFabId, nextStatus);
        }

        public enum MembersStatus
        {
            notReady,
            ready,
        }
    }
}
