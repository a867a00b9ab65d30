/*
 * Joins a battle and walks the player's unit into a bush with the shared Walk helper until it
 * turns semi-transparent. The match server then kills it there, and the dying body must be drawn
 * opaque. The respawned unit must be opaque at the spawn point and fade only once walked into the
 * bush.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using Xunit;
using static Game.Tests.Battle.BushTests;

namespace Game.Tests.Rules
{
    public class BushRulesTests
    {
        [Fact]
        public void AUnitKilledInABushIsSeenPlainlyAgainAndItsRespawnedUnitFadesOnlyWhenItEntersTheBush()
        {
            Battle.Battle.Join();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            // The body is taken before the kill so it can still be read once destroyed; its fader
            // is what the player sees of the dead unit.
            var body = ((IMonoBehaviour)unit).gameObject.GetComponent<NetworkObject>();
            Assert.True(Walk(() => unit.GetActiveAspect<IVisualAspect>().IsSemiTransparent));
            InputScript.Touch("UIBattleManager/movementJoystick", "up");

            Server.Kill(Server.Users.Single(), 1); // the game's rules: it dies inside
            Assert.True(Lobby.Lobby.RunUntil(() => body.IsDestroyed, 10));
            Assert.False(body.VisualRootTransform.Fader.SemiTransparent);

            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit() != null, 60));
            IGameObject respawned = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            // A condition that never holds uses up the whole 10-frame limit, giving the new unit
            // time to settle before its look is read.
            Lobby.Lobby.RunUntil(() => false, 10);
            Assert.False(respawned.GetActiveAspect<IVisualAspect>().IsSemiTransparent); // at the spawn point
            Assert.True(Walk(() => respawned.GetActiveAspect<IVisualAspect>().IsSemiTransparent));
        }
    }
}
