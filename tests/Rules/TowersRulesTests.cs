using System.Linq;
using Core;
using MatchServer;
using UnityEngine;
using Xunit;
using static Game.Tests.Battle.TowersTests;

namespace Game.Tests.Rules
{
    public class TowersRulesTests
    {
        [Fact]
        public void ATowerIsNotBoughtOnAnOccupiedNodeAndItsButtonHintsANewPlayerAtIt()
        {
            Battle.Battle.JoinWithLoadout();
            var area = SharedSingletons.Game.ModeData.BuildableAreasController.CreatableAreas.Single();
            TapTower();
            Assert.True(Lobby.Lobby.RunUntil(() => area.OccupiedNodesIndexes.Count == 1, 10));
            int bought = Bought();

            TapTower(); // the node under the unit is taken
            Lobby.Lobby.RunUntil(() => false, 10);
            Assert.Equal(bought, Bought());
            Assert.NotNull(GameObject.Find(TowerButton + "/cloudObject")); // a new player's hint
            Assert.Single(area.OccupiedNodesIndexes);
        }

        /// <summary>How many towers the player has asked the server for (CmdBuyTower).</summary>
        private static int Bought()
        {
            return Server.Commands.Count(command => command.Hash == CmdBuyTower);
        }
    }
}
