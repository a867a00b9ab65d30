/*
 * Checks that health, status affectors and death set on the server user's unit reach the local
 * unit's health aspect and its HUD.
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

namespace Game.Tests.Battle
{
    public class HealthTests
    {
        [Fact]
        public void AHitFromTheServerLowersTheHealthBarAnAffectorShowsItsIconUntilItEndsAndTheDeadUnitsBarGoes()
        {
            Battle.Join();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            var health = unit.GetActiveAspect<IHealthAspect>();
            Server.User user = Server.Users.Single();
            Assert.Equal(100, health.CurrentHealth); // the server's state
            // Reads the width of the health bar's progress rect, which tracks health one to one
            // here: 100 at full health and 60 after the hit.
            var bar = Object.FindObjectOfType<UIPlayerStatusBarElement>().transform.Find("healthBar/progressValue") as RectTransform;
            Assert.Equal(100, bar.sizeDelta.x, 3);

            user.Unit.GetComponent<HealthState>().Health = 60; // the game's rules: a hit
            Assert.True(Lobby.Lobby.RunUntil(() => health.CurrentHealth == 60, 10));
            // The width is asserted right after the health wait, so the bar updates no later than
            // the aspect does.
            Assert.Equal(60, bar.sizeDelta.x, 3);

            short stun = SharedSingletons.ConfigsContainer.GetConfigNumber("Affector-Stun");
            // The same id 7 is passed to Dispose below to end this stun.
            user.Unit.GetComponent<AffectorsState>().Impose(stun, 7, 0, 1, 3);
            Assert.True(Lobby.Lobby.RunUntil(() => Object.FindObjectsOfType<UIAffectorIcon>().Any(i => i.AffectorId == "stun"), 10));
            user.Unit.GetComponent<AffectorsState>().Dispose(stun, 7);
            Assert.True(Lobby.Lobby.RunUntil(() => !Object.FindObjectsOfType<UIAffectorIcon>().Any(i => i.AffectorId == "stun"), 10));

            // Health is zeroed before the kill so that the server's state matches the death.
            user.Unit.GetComponent<HealthState>().Health = 0;
            Server.Kill(user, 5);
            // Removing the status bar element is the sign that the dead unit's bar is gone.
            Assert.True(Lobby.Lobby.RunUntil(() => Object.FindObjectOfType<UIPlayerStatusBarElement>() == null, 10));
            Assert.True(unit.IsDestroyed);
        }
    }
}
