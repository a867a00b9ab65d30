/*
 * Kills the user on the match server with a 60 s wait and reads the revive-by-money block. The
 * block shows the price with the button disabled until the money covers it. The button is disabled
 * again while a buy-back wait is pending. Clicking it ends respawning early.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using MatchServer;
using Player;
using Xunit;

namespace Game.Tests.Rules
{
    public class RespawnRulesTests
    {
        private const string Revive = Battle.RespawnTests.Switch + "/reviewByMoneyBlock";

        [Fact]
        public void TheReviveByMoneyIsOfferedOnlyWhenThePlayerCanPayAndNotWhileTheBuyBackWaitsThenBringsTheUnitBackAtOnce()
        {
            Battle.Battle.Join();
            var respawn = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetActiveAspect<IUnitRespawnControlAspect>();
            Server.User user = Server.Users.Single();
            Server.Kill(user, 60);
            Assert.True(Lobby.Lobby.RunUntil(() => respawn.IsRespawning && InputScript.Show(Revive).Contains("reviwePriceText"), 10));
            // 60 s to wait, a period of 10 s costs 20: six periods.
            Assert.Contains("reviwePriceText: text \"120\"", InputScript.Show(Revive));
            Assert.Contains("reviweByMoneyButton: button disabled", InputScript.Show(Revive)); // the start money is not enough

            // Money equal to the price is enough to enable the button.
            user.Data.Money = 120;
            Assert.True(Lobby.Lobby.RunUntil(() => !InputScript.Show(Revive).Contains("button disabled"), 10));
            // Sets the next buy-back 10 s ahead: the timer is expected at 00:09, and the button
            // stays disabled even though the money covers the price.
            user.Data.GetComponent<RespawnState>().SyncNextRespawnByMoneyTime(user.Connection, Server.MatchTime + 10);
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show(Revive).Contains("waitOfBuyRewivingText: text \"switch_character_buyback_available_in : 00:09\""), 10));
            Assert.Contains("reviweByMoneyButton: button disabled", InputScript.Show(Revive));

            // A time of 0 clears the buy-back wait.
            user.Data.GetComponent<RespawnState>().SyncNextRespawnByMoneyTime(user.Connection, 0);
            Assert.True(Lobby.Lobby.RunUntil(() => !InputScript.Show(Revive).Contains("button disabled"), 10));
            InputScript.Click(Revive + "/reviweByMoneyButton");
            Assert.True(Lobby.Lobby.RunUntil(() => !respawn.IsRespawning, 30)); // long before the 60 s
        }
    }
}
