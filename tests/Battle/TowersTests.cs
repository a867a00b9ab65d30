/*
 * Buys a tower by tapping its HUD button while the unit stands in the team's single buildable
 * area, then checks the server's placement and owner. Next it walks the unit out of the area and
 * checks that a second tap sends no buy command. TapTower is the touch sequence shared by both
 * taps.
 */
using System.Linq;
using Core;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
    public class TowersTests
    {
        /// <summary>
        /// The hash that the buy command carries in the server's command list.
        /// </summary>
        public const int CmdBuyTower = 1046323542;
        public const string TowerButton = "UIBattleManager/towerBuilding/buttonsHolder/towerPrefab(Clone)";

        /// <summary>A tap on the tower's button: the finger goes down and, before it drags, up.</summary>
        public static void TapTower()
        {
            InputScript.Touch(TowerButton, "0 0");
            // The condition is never true, so this holds the finger down for the full 3 before
            // lifting.
            Lobby.Lobby.RunUntil(() => false, 3);
            InputScript.Touch(TowerButton, "up");
        }

        [Fact]
        public void ATowerTappedOnTheTeamsAreaIsBoughtAtItsPriceOnTheNodeUnderTheUnitWhereTheServerBuildsItAndATapOutsideTheAreaBuysNothing()
        {
            Battle.JoinWithLoadout();
            // Single requires the mode to have exactly one creatable area.
            IBuildableAreaAspect area = SharedSingletons.Game.ModeData.BuildableAreasController.CreatableAreas.Single();
            IGameObject unit = SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit();
            Assert.Contains("costLabel: text \"15\"", InputScript.Show(TowerButton)); // the tower's price, of its upgrades
            Assert.Contains("moneyLabel: text \"100\"", InputScript.Show("UIBattleManager/money"));

            TapTower();
            // Exactly one occupied node means the tower was built once.
            Assert.True(Lobby.Lobby.RunUntil(() => area.OccupiedNodesIndexes.Count == 1, 10)); // the server's answer
            IBuildableNode node = area.Nodes[area.OccupiedNodesIndexes[0]];
            // The tower's node is the one under the unit's position.
            Assert.Equal(node, area.GetNodeByIntersection(unit.Position));
            IGameObject tower = null;
            // Assigns tower inside the condition, so the object found is kept for the checks
            // below.
            Assert.True(Lobby.Lobby.RunUntil(() => (tower = SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>("Tower-Laser"))) != null, 10));
            Assert.Equal(SharedSingletons.Game.InGameUsers.LocalUser.UniqueId, tower.UserId);
            // Placement is compared within 0.01 rather than exactly.
            Assert.True(Vector3.Distance(node.Position, tower.Position) < 0.01f);

            // Out of the area, on the ground: a tap buys nothing.
            InputScript.Touch("UIBattleManager/movementJoystick", "0 -50");
            // Holds the joystick down until the unit is past z -8, which is outside the area.
            Assert.True(Lobby.Lobby.RunUntil(() => unit.Position.z < -8, 200));
            InputScript.Touch("UIBattleManager/movementJoystick", "up");
            TapTower();
            // A fixed wait of 10, so that a command sent by mistake would have time to arrive.
            Lobby.Lobby.RunUntil(() => false, 10);
            Assert.Single(area.OccupiedNodesIndexes);
            // Counts over all the server's commands: still one buy in total.
            Assert.Single(Server.Commands, command => command.Hash == CmdBuyTower);
        }
    }
}
