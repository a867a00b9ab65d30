/*
 * Sends affector and health changes from the match server. The stun affector is imposed under ids
 * 1, 1 and 2, giving two counted affectors and one icon. Ids 9, 1 and 2 are then disposed,
 * checking the count and the removal of the icon. The health test sets 150.5 and checks that the
 * bar stops at full width.
 */
using System.Linq;
using Assets.Scripts.UI.Healthbars;
using Assets.Scripts.UI.Healthbars.AffectorsIcon;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using MatchServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rules
{
    public class HealthRulesTests
    {
        [Fact]
        public void AnAffectorSentTwiceIsOneTheSameIconCountsItsAffectorsAndAnUnknownEndIsIgnored()
        {
            Battle.Battle.Join();
            var affectors = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit().GetActiveAspect<IReceiveAffectorAspect>();
            var server = Server.Users.Single().Unit.GetComponent<AffectorsState>();
            var config = SharedSingletons.ConfigsContainer.GetConfig<AffectorConfig>("Affector-Stun");
            short stun = SharedSingletons.ConfigsContainer.GetConfigNumber(config);

            // The second argument tells affector instances apart: it is 1, 1 and 2 here, and the
            // Dispose calls below use it.
            server.Impose(stun, 1, 0, 1, 3);
            server.Impose(stun, 1, 0, 1, 3); // the same affector again
            server.Impose(stun, 2, 0, 1, 3);
            // Two, not three: the repeated id 1 counts once.
            Assert.True(Lobby.Lobby.RunUntil(() => affectors.CountOfAffectors(config) == 2, 10));
            Assert.Single(Object.FindObjectsOfType<UIAffectorIcon>(), i => i.AffectorId == "stun");

            server.Dispose(stun, 9); // none such
            // Id 9 matches nothing, so only this call lowers the count, from 2 to 1.
            server.Dispose(stun, 1);
            Assert.True(Lobby.Lobby.RunUntil(() => affectors.CountOfAffectors(config) == 1, 10));
            Assert.Single(Object.FindObjectsOfType<UIAffectorIcon>(), i => i.AffectorId == "stun"); // one still on
            server.Dispose(stun, 2);
            Assert.True(Lobby.Lobby.RunUntil(() => !Object.FindObjectsOfType<UIAffectorIcon>().Any(i => i.AffectorId == "stun"), 10));
        }

        [Fact]
        public void TheServersHealthRpcSetsTheHealthAtOnceAndAnOverhealFillsTheBarWithoutPassingIt()
        {
            Battle.Battle.Join();
            var health = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit().GetActiveAspect<IHealthAspect>();
            var bar = Object.FindObjectOfType<UIPlayerStatusBarElement>().transform.Find("healthBar/progressValue") as RectTransform;

            Server.Users.Single().Unit.GetComponent<HealthState>().SetCurrentHealth(150.5f);
            // 150.5 is exactly representable as a float, so the exact comparison is sound.
            Assert.True(Lobby.Lobby.RunUntil(() => health.CurrentHealth == 150.5f, 10));
            // The drawn width is sizeDelta.x times localScale.x; 100 to three places means the bar
            // is full but not past it.
            Assert.Equal(100, bar.sizeDelta.x * bar.localScale.x, 3);
        }
    }
}
