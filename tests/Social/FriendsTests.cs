/*
 * Tests the profile panel opened from a public chat message. BobInTheChat connects a second player
 * with a set level and statistics, has him post once and taps his name. The tests then befriend,
 * rank and remove him, ban him as an admin, check an unknown name, and check a player reported
 * into chat and in-game bans. Friendship is a handshake: the player's add sends Bob a FriendUpdate
 * message, and Bob answers with the cloud script "sendFriendRequest" and a FriendUpdate of his
 * own.
 */
using System.Linq;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
    public class FriendsTests
    {
        private const string Profile = "Canvas/UserInfoPanel";

        /// <summary>Bob says something in the public chat and the player taps his name there.</summary>
        private static OtherPlayer BobInTheChat()
        {
            var bob = new OtherPlayer("Bob");
            bob.Player.ReadOnlyData["level"] = "2";
            bob.Player.Statistics["rank"] = 12;
            bob.Player.Statistics["MMRstat"] = 1620;
            bob.Connect(PhotonChatCtrl.publicChatChanel.chanelName);
            bob.Chat.PublishMessage(PhotonChatCtrl.publicChatChanel.chanelName, bob.Message("hi", PhotonChatCtrl.Message.Type.PersonalizedMessage), false);
            // Waits for the message's UI handler to exist; Single then requires exactly one, so
            // this only works while the chat holds Bob's one message.
            Assert.True(bob.RunUntil(() => Object.FindObjectsOfType<FrontendChatMessageUIHandler>().Length > 0));
            Object.FindObjectsOfType<FrontendChatMessageUIHandler>().Single().OnTapSenderName();
            return bob;
        }

        [Fact]
        public void AProfileFromTheChatIsBefriendedRankedAmongFriendsAndRemoved()
        {
            Lobby.Lobby.Open();
            // Gives the player an MMRstat of 1510, below the 1620 given to Bob.
            PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId).Statistics["MMRstat"] = 1510;
            OtherPlayer bob = BobInTheChat();
            Assert.True(bob.RunUntil(() => InputScript.Show(Profile).Contains("positionLabel: text \"1\"")));
            // The label reads "3" for the stored level "2".
            Assert.Contains("levelLabel: text \"3\"", InputScript.Show(Profile));

            InputScript.Click(Profile + "/OnTapAddFriendButton");
            Assert.True(bob.RunUntil(() => bob.Received.Any(m => m.type == PhotonChatCtrl.Message.Type.FriendUpdate)));
            // Bob's side of the handshake: the cloud script records the request, then the empty
            // FriendUpdate tells the player's client to reload its friends.
            bob.Call("sendFriendRequest", new { friendPlayFabId = PlayFabCtrl.PlayFabId });
            bob.Chat.SendPrivateMessage(PlayFabCtrl.PlayFabId, bob.Message("", PhotonChatCtrl.Message.Type.FriendUpdate));
            Assert.True(bob.RunUntil(() => PlayFabFriendsCtrl.ContainsFriendWithName("Bob")));

            InputScript.Click("Canvas/MatchGamePanel/OnStatistics");
            InputScript.Click("Canvas/StatisticsPanel/OnFriendTable");
            // The friends rating table must list Bob once he is a friend.
            Assert.True(bob.RunUntil(() => InputScript.Show("Canvas/StatisticsPanel/friendsRatingTableGrid").Contains("\"Bob\"")));

            InputScript.Click(Profile + "/OnPressMuteActionButton");
            // Removal waits for a confirmation; OnOkButton confirms it, and the friendship is then
            // gone on Bob's side as well.
            Object.FindObjectOfType<NotificationViewHandler>().OnOkButton();
            Assert.True(bob.RunUntil(() => !PlayFabFriendsCtrl.ContainsFriendWithName("Bob")));
            Assert.Empty(bob.Player.Friends);
        }
    

        [Fact]
        public void AProfileFromTheChatIsBefriendedBeforeItsRankArrives()
        {
            Lobby.Lobby.Open();
            OtherPlayer bob = BobInTheChat();
            InputScript.Click(Profile + "/OnTapAddFriendButton");
            Assert.True(bob.RunUntil(() => bob.Received.Any(m => m.type == PhotonChatCtrl.Message.Type.FriendUpdate)));
        }

        [Fact]
        public void APlayerReportedEnoughIsToldOfTheBansAtLoginAndCannotChat()
        {
            BootScenes.Load();
            // Reports name the player by display name, so the test waits until the back end holds
            // one.
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId)?.DisplayName != null));
            var bob = new OtherPlayer("Bob");
            string me = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId).DisplayName;
            // Three reports: two of type "Battle" with 2 and 1 reasons, and one of type "Chat"
            // with 3; together they must lead to both bans.
            bob.Call("reportPlayer", new { userName = me, reasonsCount = 2, isReport = true, type = "Battle" });
            bob.Call("reportPlayer", new { userName = me, reasonsCount = 1, isReport = true, type = "Battle" });
            bob.Call("reportPlayer", new { userName = me, reasonsCount = 3, isReport = true, type = "Chat" });
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabBanCtrl.IsChatBanned && PlayFabBanCtrl.IsIngameBanned));
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("Canvas/Notifications").Contains("reports_chat_ban_message")));
            Assert.Contains("reports_ingame_ban_message", InputScript.Show("Canvas/Notifications"));
            Assert.True(Core.Client.MatchingPunishManager.IsPunished);

            bob.Connect(PhotonChatCtrl.publicChatChanel.chanelName);
            InputScript.Type("Canvas/FriendsOverlayPanel/PublicChatPanel/messageInput", "let me talk");
            InputScript.Click("Canvas/FriendsOverlayPanel/PublicChatPanel/OnSend");
            // Bob connects after the bans; once time has passed, his empty inbox shows the banned
            // player's message was not sent.
            bob.RunUntil(() => false, 10);
            Assert.Empty(bob.Received);
        }

        [Fact]
        public void AnUnknownPlayerIsNotBefriendedAndOnlyAnAdminBans()
        {
            Lobby.Lobby.Open();
            // The back end knows no player by this name; the add request must fail and give the
            // button back, and the level stays "???".
            Object.FindObjectOfType<UserInfoPanel>().InitWithPlayerName("Nobody", null);
            Lobby.Lobby.RunUntil(() => false, 10);
            InputScript.Click(Profile + "/OnTapAddFriendButton");
            Assert.True(Lobby.Lobby.RunUntil(() => Object.FindObjectOfType<UserInfoPanel>().addFriendButton.interactable));
            Assert.Contains("levelLabel: text \"???\"", InputScript.Show(Profile));

            OtherPlayer bob = BobInTheChat();
            Assert.True(bob.RunUntil(() => InputScript.Show(Profile).Contains("positionLabel: text \"1\"")));
            // A ban tap from a non-admin leaves Bob unbanned; the test then adds the "admin" key
            // and reloads the info before trying again.
            InputScript.Click(Profile + "/OnTapBan");
            PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId).ReadOnlyData["admin"] = "";
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.True(Lobby.Lobby.RunUntil(() => PlayFabAdminCtrl.IsAdmin));
            Assert.False(bob.Player.Banned);

            // Reopens Bob's profile from the chat so that the next ban tap runs with admin rights.
            Object.FindObjectsOfType<FrontendChatMessageUIHandler>().Last().OnTapSenderName();
            InputScript.Click(Profile + "/OnTapBan");
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Profile).Contains("Petuch is banned!")));
            Assert.True(bob.Player.Banned);
        }
    }
}
