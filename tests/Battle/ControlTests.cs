/*
 * Joins a deathmatch and drives the client's sticks and buttons. It checks that the unit moves by
 * the server's movement and faces its direction at once, that it stops where the server has it,
 * and that the ability and fire touches send commands to the server.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
    public class ControlTests
    {
        [Fact]
        public void TheJoystickSendsTheMovementWhichTheServerAppliesSoTheUnitMovesAndTheButtonsSendTheirCommands()
        {
            Battle.Join();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();

            InputScript.Touch("UIBattleManager/movementJoystick", "50 0");
            // Dragging 50 to the right moves the unit past x = 1.
            Assert.True(Lobby.Lobby.RunUntil(() => unit.Position.x > 1, 60));
            Assert.Equal(Vector3.right, unit.GetActiveAspect<IFaceDirectionAspect>().FaceDirection.normalized); // the client turns the unit at once
            InputScript.Touch("UIBattleManager/movementJoystick", "up");
            Assert.True(Lobby.Lobby.RunUntil(() => Mathf.Abs(Server.Users.Single().Unit.transform.position.x - unit.Position.x) < 0.05f, 60)); // stopped where the server has it

            // The ability touch is held while the fire stick is dragged.
            InputScript.Touch("UIBattleManager/uiAbilityController/ability2", "0 0");
            InputScript.Touch("UIBattleManager/attackJoystick", "0 50");
            Assert.True(Lobby.Lobby.RunUntil(() => Server.Commands.Count >= 5, 10));
        }
    }
}
