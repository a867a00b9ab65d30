/*
 * Joins a deathmatch and checks that the client built the player's user object and unit from their
 * configs. It checks the unit's aspects, skills and control, and that the unit is registered in
 * the mode's object container. It then checks that a kill count set on the server reaches the user
 * object's data aspect.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.GameObjects;
using MatchServer;
using Xunit;

namespace Game.Tests.Battle
{
    public class BattleObjectsTests
    {
        [Fact]
        public void ThePlayersObjectsAreBuiltFromTheirConfigsWithTheirAspectsAndTakeTheServersState()
        {
            Battle.Join();
            var user = SharedSingletons.Game.InGameUsers.LocalUser;
            IGameObject userObject = user.UserObject;
            IGameObject unit = userObject.GetUserControlledUnit();

            Assert.Equal("Character-Armorer", unit.GameObjectConfig.PlayFabId);
            Assert.Equal(user.UniqueId, unit.UserId);
            Assert.NotNull(unit.GetActiveAspect<IHealthAspect>());
            // The three abilities of the hero's config, in this order.
            Assert.Equal(new[] { "Character-Armorer-Ability1", "Character-Armorer-Ability2", "Character-Armorer-Ability3" },
                unit.GetActiveAspect<IEquipmentAspect>().GetCurrentSkill().Select(s => s.PlayFabId));
            Assert.True(userObject.BelongsToUser);
            Assert.IsType<PlayerControlAspect>(userObject.GetActiveAspect<IControlAspect>());
            Assert.Equal(unit.GameObjectConfig, userObject.GetActiveAspect<IUnitRespawnControlAspect>().SelectedCharacter);
            // Looking up the unit's config in the mode's container finds this very unit.
            Assert.Same(unit, SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(unit.GameObjectConfig));

            Server.Users.Single().Data.Kills = 3; // the server's rules count a kill
            // The server's count reaches the client's aspect within the given bound.
            Assert.True(Lobby.Lobby.RunUntil(() => userObject.GetActiveAspect<IUserDataAspect>().PlayersKills == 3, 5));
        }
    }
}
