/*
 * Sends a minimap ping at the other team's base and checks that the pings menu closes, the icons
 * switch to attack, and the server got the command.
 */
using System.Linq;
using MatchServer;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Battle
{
    public class MessagesTests
    {
        public const string Pings = "UIBattleManager/miniMap/pings";

        [Fact]
        public void APingSentFromTheMinimapGoesThroughTheServerToTheTeamAndShowsOnTheMinimap()
        {
            Battle.Join();

            InputScript.Click(Pings);
            InputScript.Click(Pings + "/Team1Base");
            Assert.Null(GameObject.Find(Pings + "/Team1Base")); // the pings close
            // Waits for the defend icon to hide, then checks the attack icon without waiting,
            // since both switch together.
            Assert.True(Lobby.Lobby.RunUntil(() => !GameObject.Find(Pings + "/actionIcon/defendIcon").GetComponent<Image>().enabled, 10));
            Assert.True(GameObject.Find(Pings + "/actionIcon/attackIcon").GetComponent<Image>().enabled); // the other team's base: attack it
            // Compares the hash of the server's last command.
            Assert.Equal(412506787, Server.Commands.Last().Hash);
        }
    }
}
