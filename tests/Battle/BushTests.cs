using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Player;
using Xunit;

namespace Game.Tests.Battle
{
    public class BushTests
    {
        /// <summary>Moves the player's unit to the right (towards the scene's bush) until the condition holds.</summary>
        public static bool Walk(System.Func<bool> until)
        {
            InputScript.Touch("UIBattleManager/movementJoystick", "50 0");
            return Lobby.Lobby.RunUntil(until, 600);
        }

        [Fact]
        public void TheUnitThatWalksIntoABushIsSeeThroughWhileItIsInsideIt()
        {
            Battle.Join();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            var visual = unit.GetActiveAspect<IVisualAspect>();
            Assert.False(visual.IsSemiTransparent);

            Assert.True(Walk(() => visual.IsSemiTransparent)); // the bush's trigger
            Assert.InRange(unit.Position.x, 6.5f, 9.5f);
            Assert.True(Lobby.Lobby.RunUntil(() => !visual.IsSemiTransparent, 600)); // out on its other side
            Assert.True(unit.Position.x > 9.5f);
        }
    }
}
