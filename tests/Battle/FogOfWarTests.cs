/*
 * Adds an enemy bot to a deathmatch and checks the client's fog. The bot's unit stays hidden, and
 * off the minimap, until the server's fog state says the player's team sees it, and it hides again
 * when only its own team does.
 */
using System.Linq;
using Assets.Scripts.UI.MiniMap.Indicators;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using MatchServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
    public class FogOfWarTests
    {
        [Fact]
        public void AnEnemyUnitInTheFogIsHiddenFromThePlayersTeamUntilTheServerSaysTheTeamSeesIt()
        {
            Battle.Join();
            Server.User bot = Server.AddBot(Team.Team1);
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.InGameUsers.Get(bot.UniqueId)?.UserObject?.GetUserControlledUnit() != null, 30));
            IGameObject enemy = SharedSingletons.Game.InGameUsers.Get(bot.UniqueId).UserObject.GetUserControlledUnit();
            IGameObject own = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            // The enemy starts unseen, while the player's own unit is always visible to its team.
            Assert.False(enemy.GetActiveAspect<IFogOfWarActorAspect>().IsVisible);
            Assert.True(own.GetActiveAspect<IFogOfWarActorAspect>().IsVisible);
            Assert.Equal(1, ShownOnMinimap()); // the player's own unit

            bot.Unit.GetComponent<FogState>().SeenBy(Team.Team0, Team.Team1); // the game's rules: the player's team sees it
            Assert.True(Lobby.Lobby.RunUntil(() => enemy.GetActiveAspect<IFogOfWarActorAspect>().IsVisible, 10));
            Assert.Equal(2, ShownOnMinimap());
            // Now only the bot's team sees it, so the client hides it again.
            bot.Unit.GetComponent<FogState>().SeenBy(Team.Team1);
            Assert.True(Lobby.Lobby.RunUntil(() => ShownOnMinimap() == 1, 10));
        }

        private static int ShownOnMinimap()
        {
            // Counts minimap indicators whose content child is active, so hidden units' indicators
            // do not count.
            return Object.FindObjectsOfType<UIMiniMapIndicator>().Count(i => i.transform.Find("content").gameObject.activeSelf);
        }
    }
}
