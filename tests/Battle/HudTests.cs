/*
 * Checks the battle HUD after a join: one health bar, the exact set of ability buttons, movement
 * input, and the kill feed. The joystick is driven by calling its pointer handlers directly. The
 * kill message is built locally and broadcast through the server.
 */
using System.Linq;
using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Healthbars;
using Core;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.GameObjects;
using Core.GameLogic.InGameMessages;
using Core.GameLogic.ObjectModel;
using MatchServer;
using Player;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Battle
{
    public class HudTests
    {
        [Fact]
        public void TheHudShowsThePlayersUnitItsAbilitiesUltimateAndConsumableAndTheKillFeedAndTheJoystickDrivesThePlayersControl()
        {
            Battle.Join();
            var userObject = SharedSingletons.Game.InGameUsers.LocalUser.UserObject;
            var unit = (INetworkGameObject)userObject.GetUserControlledUnit();

            Assert.Single(Object.FindObjectsOfType<UIPlayerStatusBarElement>()); // the unit's health bar
            // Ids are sorted so the comparison does not depend on the order in which
            // FindObjectsOfType returns the buttons.
            Assert.Equal(new[] { "Character-Armorer-Ability1", "Character-Armorer-Ability2", "Character-Armorer-Ability3", "Character-Armorer-Ultimate", "CI-Heal" },
                Object.FindObjectsOfType<UIAbilityButton>().Select(b => b.Id).OrderBy(id => id));

            var control = userObject.GetActiveAspect<IControlAspect>();
            Vector3 direction = Vector3.zero;
            // Captures the last direction the control aspect raises, so the drag's effect can be
            // checked.
            control.OnChangeMovementDirection += (moved, time) => direction = moved;
            var joystick = GameObject.Find("UIBattleManager/movementJoystick").GetComponent<SlotJoystickElement>();
            joystick.OnPointerDown(new PointerEventData(null) { position = Vector2.zero });
            // A drag 50 units to the right of the press point is expected to give exactly
            // Vector3.right.
            joystick.OnDrag(new PointerEventData(null) { position = new Vector2(50, 0) });
            Assert.True(control.HasMoveInput);
            Assert.Equal(Vector3.right, direction);

            var kill = new InGameKillsMessage(); // the game's rules, played here, tell of a kill
            // The local unit is passed to the message, and the battle chat is then expected to
            // show the player's name.
            kill.Initialize(null, unit);
            Server.SendMessageToAll(kill);
            Assert.True(Lobby.Lobby.RunUntil(() => InputScript.Show("UIBattleManager/battleChat").Contains(PlayFabCtrl.UserName), 10));
        }
    }
}
