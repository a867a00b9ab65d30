/*
 * Checks how the client's control aspect follows the match server's states. The first test stuns
 * the user on the server: joystick input then sends no command and gives no move input. Once the
 * stun is lifted, the still-held joystick moves the unit again. The second adds a bot on the other
 * team and checks that it counts as AI, not as the user's. Its unit must move and target only as
 * the server says, while the player's joystick is held.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Aspects.ControlAspects;
using Game.Tests.Battle;
using MatchServer;
using Player;
using Xunit;

namespace Game.Tests.Rules
{
    public class ControlRulesTests
    {
        private const string Joystick = "UIBattleManager/movementJoystick";

        [Fact]
        public void AStunFromTheServerSwitchesTheInputOffUntilItEndsThenTheHeldJoystickDrivesAgain()
        {
            Battle.Battle.Join();
            var control = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetActiveAspect<IControlAspect>();
            // Finds the server-side ControlState as the only object of the user that has one;
            // Single throws if there are none or several.
            var stun = Server.Users.Single().Objects.Select(o => o.GetComponent<ControlState>()).Single(s => s != null);

            stun.Stunned = true; // the game's rules stun the player
            Assert.True(Lobby.Lobby.RunUntil(() => control.IsUnderStun.CurrentValue, 10));
            // The command count before the touch lets the test prove that the stunned client sent
            // nothing in the next frames.
            int sent = Server.Commands.Count;
            InputScript.Touch(Joystick, "50 0");
            // The condition never holds, so this simply uses up the 5-frame limit.
            Lobby.Lobby.RunUntil(() => false, 5);
            Assert.Equal(sent, Server.Commands.Count);
            Assert.False(control.HasMoveInput);

            stun.Stunned = false;
            Assert.True(Lobby.Lobby.RunUntil(() => control.HasMoveInput, 10)); // the joystick is still held
            InputScript.Touch(Joystick, "0 50");
            // Vector3 equality in Unity is approximate, so a direction close to forward counts as
            // equal.
            Assert.True(Lobby.Lobby.RunUntil(() => Server.Users.Single().Unit.GetComponent<MovableState>().Direction == UnityEngine.Vector3.forward, 10));
        }
    
        [Fact]
        public void ABotIsTheAIsItsUnitMovesAndAimsAsTheServerSaysAndThePlayersJoystickDoesNotDriveIt()
        {
            Battle.Battle.Join();
            Server.User bot = Server.AddBot(Team.Team1);
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.InGameUsers.Get(bot.UniqueId)?.UserObject?.GetUserControlledUnit() != null, 30));
            var botObject = SharedSingletons.Game.InGameUsers.Get(bot.UniqueId).UserObject;
            IGameObject botUnit = botObject.GetUserControlledUnit();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            Assert.True(botObject.IsAI());
            Assert.False(SharedSingletons.Game.InGameUsers.LocalUser.UserObject.IsAI());
            Assert.False(botUnit.BelongsToUser);

            bot.Unit.GetComponent<MovableState>().Move(UnityEngine.Vector3.back); // the server's AI moves the bot
            InputScript.Touch(Joystick, "50 0");
            // The bot is moved back along z while the joystick pushes sideways: z below -1 with x
            // at 0 to three places shows the server's move applied and the joystick ignored.
            Assert.True(Lobby.Lobby.RunUntil(() => botUnit.Position.z < -1, 60));
            Assert.Equal(0, botUnit.Position.x, 3);
            bot.Unit.GetComponent<FireState>().Target(((INetworkGameObject)unit).NetId); // and picks its target
            // CurrentActiveTarget may be null, so ?.Equals gives null and the == true check stays
            // false until the target arrives.
            Assert.True(Lobby.Lobby.RunUntil(() => botUnit.GetActiveAspect<IFireControlAspect>().CurrentActiveTarget?.Equals(unit) == true, 10));
        }
    }
}
