using System.Linq;
using Core;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using Xunit;

namespace Game.Tests.Battle
{
    public class TowersTests
    {
        public const int CmdBuyTower = 1046323542;
        public const string TowerButton = "UIBattleManager/towerBuilding/buttonsHolder/towerPrefab(Clone)";

        /// <summary>A tap on the tower's button: the finger goes down and, before it drags, up.</summary>
        public static void TapTower()
        {
            InputScript.Touch(TowerButton, "0 0");
            Lobby.Lobby.RunUntil(() => false, 3);
            InputScript.Touch(TowerButton, "up");
        }

        [Fact]
        public void ATowerTappedOnTheTeamsAreaIsBoughtOnTheNodeUnderTheUnitAndTheServerBuildsItThere()
        {
            Battle.JoinWithTowerAndReinforcement();
            IBuildableAreaAspect area = SharedSingletons.Game.ModeData.BuildableAreasController.CreatableAreas.Single();
            Assert.Contains("costLabel", InputScript.Show(TowerButton));

            TapTower();
            Assert.True(Lobby.Lobby.RunUntil(() => area.OccupiedNodesIndexes.Count == 1, 10)); // the server's answer
            IBuildableNode node = area.Nodes[area.OccupiedNodesIndexes[0]];
            Assert.Equal(node, area.GetNodeByIntersection(SharedSingletons.Game.InGameUsers.LocalUser.UserObject.GetUserControlledUnit().Position));
            IGameObject tower = SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>("Tower-Laser"));
            Assert.Equal(SharedSingletons.Game.InGameUsers.LocalUser.UniqueId, tower.UserId);
            Assert.Equal(CmdBuyTower, Server.Commands.Last().Hash);
        }
    }
}
