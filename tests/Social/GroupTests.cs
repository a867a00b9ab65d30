/*
 * Drives the lobby's group features from both sides. The signed-in player acts through lobby
 * clicks and the group controller. An OtherPlayer acts through back-end cloud-script calls and
 * through private chat messages that carry serialized group events. Each test opens the lobby,
 * makes the other player an online friend, then invites it and has it enter. Results are checked
 * both in the controller's group and in the back end's shared group data, as read by Shared. Waits
 * go through the other player's RunUntil, so its chat client is serviced while the game's frames
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using MatchGameGroup;
using MatchGameGroup.GroupEvents;
using Player;
using PlayFab;
using PlayFab.Json;
using SolleTia.BackEnd;
using UI.UGUI;
using Xunit;

namespace Game.Tests.Social
{
    public class GroupTests
    {
        private static MatchGroupController Groups => Client.MatchGroupController;
        private const string RoomChat = "Canvas/FriendsOverlayPanel/RoomChatPanel";

        /// <summary>
        /// Reads one key of the shared group stored under "G_" plus an owner's id, the signed-in
        /// player's when owner is null. The stored JSON array comes back as strings, so statuses
        /// compare as "0" and "1". A group that does not exist yields an empty list. A missing key
        /// in an existing group throws from the dictionary lookup.
        /// </summary>
        private static List<string> Shared(string key, string owner = null)
        {
            return PlayFabBackEnd.SharedGroups.TryGetValue("G_" + (owner ?? PlayFabCtrl.PlayFabId), out Dictionary<string, string> group)
                ? JsonWrapper.DeserializeObject<List<object>>(group[key]).Select(v => v.ToString()).ToList()
                : new List<string>();
        }

        /// <summary>The player's friend, online in the lobby's chat.</summary>
        private static OtherPlayer OnlineFriend()
        {
            var bob = new OtherPlayer("Bob");
            // The other player asks for friendship through its cloud script, and the signed-in
            // player's side is then called with the other's id in return.
            bob.Call("sendFriendRequest", new { friendPlayFabId = PlayFabCtrl.PlayFabId });
            PlayFabFriendsCtrl.InviteByPlayFabId(null, bob.Id);
            bob.Connect(PhotonChatCtrl.publicChatChanel.chanelName);
            // Waits for both the name in the friends list and chat status 2 for the other's id;
            // servicing the other's chat is what lets its connection and subscription complete.
            Assert.True(bob.RunUntil(() => PlayFabFriendsCtrl.ContainsFriendWithName("Bob") && PhotonChatCtrl.GetFriendStatus(bob.Id) == 2));
            return bob;
        }

        private static void Invite(OtherPlayer bob)
        {
            InputScript.Click("Canvas/MatchGamePanel/MatchSlotsHolder/OnInviteFriend");
            // Picks the friend by display name for Team0 directly on the panel rather than
            // clicking an entry in its list.
            WindowManager.GetWindow<ChooseFriendPanel>().OnChooseFriend(bob.Player.DisplayName, Team.Team0);
        }

        /// <summary>What the friend's game does on accepting: it enters the group and sends its equipment to the owner.</summary>
        private static void Enter(OtherPlayer bob)
        {
            bob.Call("enterGroup", new { groupId = "G_" + PlayFabCtrl.PlayFabId, teamToJoin = 0 });
            bob.Tell(PlayFabCtrl.PlayFabId, new NewPlayerEquipmentEvent { Equipment = new Equipment(), PlayFabId = bob.Id, Name = "Bob", Team = Team.Team0 }.Serialize());
            // Compares with true so that a player not yet in the group (null) keeps the wait
            // going.
            Assert.True(bob.RunUntil(() => Groups.GetPlayer(bob.Id)?.IsFullyLoaded == true));
        }

        [Fact]
        public void AFriendInvitedEntersTheGroupGetsReadyIsKickedAndLeavesAsTheSharedGroupDataSays()
        {
            Lobby.Lobby.Open();
            // Before any invitation, the shared data lists only the signed-in player as owner and
            // member.
            Assert.Equal(new[] { PlayFabCtrl.PlayFabId }, Shared("members"));
            OtherPlayer bob = OnlineFriend();

            Invite(bob);
            // The invitation reaches the other player as a group message whose JSON has code "I";
            // the group then expects that player until it enters.
            Assert.True(bob.RunUntil(() => bob.Received.Any(m => m.uncensoredMessage.Contains("\"code\":\"I\""))));
            Assert.True(Groups.Group.HasExpectedPlayer(bob.Id));

            Enter(bob);
            Assert.Equal(new[] { PlayFabCtrl.PlayFabId, bob.Id }, Shared("members"));
            // Entering moves the player from expected to member, so no expected player remains.
            Assert.False(Groups.Group.HasAnyExpectedPlayer());

            bob.Tell(PlayFabCtrl.PlayFabId, new ChangeMemberStatusRequestEvent { MemberId = bob.Id, StatusId = 1 }.Serialize());
            Assert.True(bob.RunUntil(() => Groups.GetPlayer(bob.Id).MemberStatus == MatchGroupPlayer.MembersStatus.ready));
            // Statuses follow the members' order: the owner's 0, then the ready member's 1.
            Assert.Equal(new[] { "0", "1" }, Shared("membersStatus"));

            Groups.KickPlayer(bob.Id);
            Assert.True(bob.RunUntil(() => Groups.Group.Players.Count == 1));
            Assert.Equal(new[] { PlayFabCtrl.PlayFabId }, Shared("members"));
            // A kick leaves the controller and the shared data with the owner alone and tells the
            // kicked player with code "CK".
            Assert.Contains(bob.Received, m => m.uncensoredMessage.Contains("\"code\":\"CK\""));

            Invite(bob);
            Enter(bob);
            // Leaving takes both halves: the back end's leaveGroup, then the leave event over chat
            // that the owner's controller acts on.
            bob.Call("leaveGroup");
            bob.Tell(PlayFabCtrl.PlayFabId, new EmptyGroupChatEvent(MatchGroupChatController.CODE_LEAVE).Serialize());
            Assert.True(bob.RunUntil(() => Groups.Group.Players.Count == 1));
            Assert.Equal(new[] { PlayFabCtrl.PlayFabId }, Shared("members"));
        }
    

        [Fact]
        public void TheGroupsMembersHearEachOtherInTheGroupChatAfterAGameStateChange()
        {
            Lobby.Lobby.Open();
            OtherPlayer bob = OnlineFriend();
            Invite(bob);
            Enter(bob);
            // Bob's game joins the group chat under the owner's id, as on entering the group.
            bob.Chat.Subscribe(new[] { Groups.Group.OwnerPlayFabId }, 0);
            // This state change is the one the test's name refers to; the chat exchange afterwards
            // must still reach both sides.
            GameState.SetState(GameState.State.InGame);

            InputScript.Type(RoomChat + "/messageInput", "go");
            InputScript.Click(RoomChat + "/OnSend");
            Assert.True(bob.RunUntil(() => bob.Received.Any(m => m.censoredMessage == "go")));
            // Publishes on the channel named by the owner's id; the room chat panel's text dump
            // from InputScript.Show must then contain the reply.
            bob.Chat.PublishMessage(Groups.Group.OwnerPlayFabId, bob.Message("ok", PhotonChatCtrl.Message.Type.PersonalizedMessage), false);
            Assert.True(bob.RunUntil(() => InputScript.Show(RoomChat).Contains("text \"ok\"")));
        }
    

        [Fact]
        public void InvitesGoOnlyToFriendsOnlineInTheLobby()
        {
            Lobby.Lobby.Open();
            // The stranger is in the public chat but is not a friend, while the friend made below
            // is never connected to chat: neither is online in the lobby.
            var stranger = new OtherPlayer("Stranger");
            stranger.Connect(PhotonChatCtrl.publicChatChanel.chanelName);
            var bob = new OtherPlayer("Bob");
            bob.Call("sendFriendRequest", new { friendPlayFabId = PlayFabCtrl.PlayFabId });
            PlayFabFriendsCtrl.InviteByPlayFabId(null, bob.Id);
            Assert.True(bob.RunUntil(() => PlayFabFriendsCtrl.ContainsFriendWithName("Bob")));

            Invite(stranger);
            Invite(bob);
            // A condition that never holds runs exactly 10 frames, giving any stray invitation
            // time to arrive before the checks.
            stranger.RunUntil(() => false, 10);

            Assert.Empty(stranger.Received);
            Assert.False(Groups.Group.HasAnyExpectedPlayer());
            Assert.Equal(new[] { PlayFabCtrl.PlayFabId }, Shared("members"));
        }
    

        [Fact]
        public void AnAcceptedInvitationPutsThePlayerInTheOwnersGroupUntilItLeaves()
        {
            Lobby.Lobby.Open();
            OtherPlayer bob = OnlineFriend();
            // Here the other player owns the group and invites the signed-in player, the reverse
            // of the other tests.
            bob.Call("createGroup");
            bob.Tell(PlayFabCtrl.PlayFabId, new InviteToGroupEvent { FromName = "Bob", FromPlayFabId = bob.Id, ExpectedTeam = Team.Team0 }.Serialize());
            Assert.True(bob.RunUntil(() => InputScript.Show("Canvas/InvitationsPanel").Contains("text \"Bob\"")));

            // Accepts through the handler component itself rather than a button path.
            UnityEngine.Object.FindObjectOfType<InviteHandler>().OnAccept();
            Assert.True(bob.RunUntil(() => Shared("members", bob.Id).Contains(PlayFabCtrl.PlayFabId)));
            // The owner's game asks its members for their equipment.
            bob.Tell(PlayFabCtrl.PlayFabId, new EmptyGroupChatEvent(MatchGroupChatController.CODE_GROUP_REQUIRE_EQUIPMENT).Serialize());
            Assert.True(bob.RunUntil(() => bob.Received.Any(m => m.uncensoredMessage.Contains("\"code\":\"PE\""))));
            // The owner, pushed as of no team on accepting, has the team that the shared group data gives.
            Assert.True(bob.RunUntil(() => Groups.GetPlayer(bob.Id).TeamId == Team.Team0));
            // After accepting, the other player owns the group, so the signed-in player is not its
            // master.
            Assert.Equal(bob.Id, Groups.Group.OwnerPlayFabId);
            Assert.Equal(2, Groups.Group.Players.Count);
            Assert.False(Groups.IsMasterOfGroup);

            InputScript.Click("Canvas/MatchGamePanel/MatchSlotsHolder/OnLeaveGroup");
            // Leaving makes the signed-in player master of its own one-player group again, and the
            // owner's shared data drops it.
            Assert.True(bob.RunUntil(() => Groups.IsMasterOfGroup && Groups.Group.Players.Count == 1));
            Assert.Equal(new[] { bob.Id }, Shared("members", bob.Id));
            Assert.Contains(bob.Received, m => m.uncensoredMessage.Contains("\"code\":\"LV\""));
        }

        [Fact]
        public void AWithdrawnInvitationNamesTheInvitersGroupAndLeavesTheInviteesPanel()
        {
            Lobby.Lobby.Open();
            OtherPlayer bob = OnlineFriend();
            Invite(bob);
            // Kicking a player that is only expected withdraws its invitation, sent with code "CI"
            // and the inviter's group name.
            Groups.KickPlayer(bob.Id);
            Assert.True(bob.RunUntil(() => bob.Received.Any(m => m.uncensoredMessage.Contains("\"code\":\"CI\""))));
            Assert.Contains(bob.Received, m => m.uncensoredMessage.Contains("\"groupName\":\"G_" + PlayFabCtrl.PlayFabId + "\""));

            bob.Tell(PlayFabCtrl.PlayFabId, new InviteToGroupEvent { FromName = "Bob", FromPlayFabId = bob.Id, ExpectedTeam = Team.Team0 }.Serialize());
            Assert.True(bob.RunUntil(() => InputScript.Show("Canvas/InvitationsPanel").Contains("text \"Bob\"")));
            // The cancel event names the group by ChangeOwnerIdToGroupName, and that name must
            // match for the invitation to leave the panel.
            bob.Tell(PlayFabCtrl.PlayFabId, new CancelInviteEvent("Bob", MatchGroup.ChangeOwnerIdToGroupName(bob.Id)).Serialize());
            Assert.True(bob.RunUntil(() => !InputScript.Show("Canvas/InvitationsPanel").Contains("text \"Bob\"")));
        }
    }
}
