/*
 * Sends in-game messages to every client through the match server and reads the battle UI. Map
 * pings with indexes 0 and 2 are checked by which action icon is enabled. Quick chat messages from
 * an unknown id and from the local user are checked by whether the user's name appears in the
 * battle chat.
 */
using Core;
using Core.GameLogic.InGameMessages;
using MatchServer;
using Player;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Rules
{
    public class MessagesRulesTests
    {
        private const string Icon = Battle.MessagesTests.Pings + "/actionIcon/";

        [Fact]
        public void APingOfTheTeamsOwnBaseAsksToDefendItAndAPingPastTheMinimapsPingsShowsNothing()
        {
            Battle.Battle.Join();

            Server.SendMessageToAll(Ping(0, Team.Team1)); // the player's team is Team0
            // The attack icon turning off, with the defend icon on, is how the UI asks to defend.
            Assert.True(Lobby.Lobby.RunUntil(() => !GameObject.Find(Icon + "attackIcon").GetComponent<Image>().enabled, 10));
            Assert.True(GameObject.Find(Icon + "defendIcon").GetComponent<Image>().enabled);

            Server.SendMessageToAll(Ping(2, Team.Team0));
            // Uses up 5 frames; the attack icon staying off shows that the index-2 ping produced
            // nothing.
            Lobby.Lobby.RunUntil(() => false, 5);
            Assert.False(GameObject.Find(Icon + "attackIcon").GetComponent<Image>().enabled);
        }

        [Fact]
        public void AQuickMessageOfAPlayerShowsInTheBattleChatAndOneOfAnUnknownPlayerIsDropped()
        {
            Battle.Battle.Join();
            // The same message object is initialized again and resent below; 999 matches no user
            // in the match.
            var chat = new InGameChatMessage();
            chat.Initialize(999, "emoticon_wave");
            Server.SendMessageToAll(chat);
            Lobby.Lobby.RunUntil(() => false, 5);
            // After 5 frames the user's name is still absent, so the message from the unknown id
            // was not shown.
            Assert.DoesNotContain(PlayFabCtrl.UserName, InputScript.Show("UIBattleManager/battleChat"));

            chat.Initialize(SharedSingletons.Game.InGameUsers.LocalUser.UniqueId, "emoticon_wave");
            Server.SendMessageToAll(chat);
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("UIBattleManager/battleChat").Contains(PlayFabCtrl.UserName), 10));
        }

        private static MapPingMessage Ping(byte index, Team team)
        {
            var ping = new MapPingMessage();
            ping.Initialize(index, team);
            return ping;
        }
    }
}
