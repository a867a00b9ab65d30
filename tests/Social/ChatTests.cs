/*
 * Checks the lobby's Photon chat against a second client, Bob. It checks that the player's custom
 * authentication token maps to their PlayFab id. It then checks a public message from Bob, the
 * player's own message, a blank message and a private message from Bob.
 */
using System.Linq;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using Xunit;

namespace Game.Tests.Social
{
    public class ChatTests
    {
        private const string PublicChat = "Canvas/FriendsOverlayPanel/PublicChatPanel";

        [Fact]
        public void ThePublicChannelShowsWhatIsSaidAndAPrivateMessageReachesThePlayer()
        {
            Lobby.Lobby.Open();
            Assert.True(PhotonChatCtrl.IsReady());
            Assert.Equal(PlayFabCtrl.PlayFabId, PlayFabBackEnd.PhotonTokens[PlayFabCtrl.PhotonCustomAuthenticationToken]);
            var bob = new OtherPlayer("Bob");
            bob.Connect(PhotonChatCtrl.publicChatChanel.chanelName);

            bob.Chat.PublishMessage(PhotonChatCtrl.publicChatChanel.chanelName, bob.Message("hello all", PhotonChatCtrl.Message.Type.PersonalizedMessage), false);
            // Bob's loop also runs the lobby, so the public chat panel picks up his message while
            // waiting.
            Assert.True(bob.RunUntil(() => InputScript.Show(PublicChat).Contains("text \"hello all\"")));

            InputScript.Type(PublicChat + "/messageInput", "hi bob");
            InputScript.Click(PublicChat + "/OnSend");
            Assert.True(bob.RunUntil(() => bob.Received.Any(m => m.censoredMessage == "hi bob" && m.userName == PlayFabCtrl.UserName)));
            Assert.Contains("text \"hi bob\"", InputScript.Show(PublicChat));

            InputScript.Type(PublicChat + "/messageInput", "   ");
            InputScript.Click(PublicChat + "/OnSend");
            // Only lets time pass, since the condition never holds; afterwards Bob must still hold
            // just the two messages from earlier, so the blank input was not sent.
            bob.RunUntil(() => false, 10);
            Assert.Equal(2, bob.Received.Count);

            bob.Chat.SendPrivateMessage(PlayFabCtrl.PlayFabId, bob.Message("just you", PhotonChatCtrl.Message.Type.PersonalizedMessage));
            Assert.True(bob.RunUntil(() => PhotonChatCtrl.GetPrivateMessages(bob.Id).Any(m => m.censoredMessage == "just you")));
            // The unread list maps Bob's id to his display name.
            Assert.Equal("Bob", PhotonChatCtrl.unreadedMessagesFrom[bob.Id]);
        }
    }
}
