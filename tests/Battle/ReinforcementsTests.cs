using System.Linq;
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using Xunit;

namespace Game.Tests.Battle
{
    public class ReinforcementsTests
    {
        [Fact]
        public void TheReinforcementsButtonIsInItsSlotAndAPressOnItBuysTheReinforcementWhichTheServerSpawnsForThePlayer()
        {
            Battle.JoinWithTowerAndReinforcement();
            Assert.Contains("reinforcements/slot1/holder/reinforcementPrefab(Clone)/cost", InputScript.Show("UIBattleManager/reinforcements"));
            var reinforcement = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>("reinforce-support");

            InputScript.Touch("UIBattleManager/reinforcements/slot1", "0 0");
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(reinforcement) != null, 10));
            Assert.Equal(628447261, Server.Commands.Last().Hash); // CmdBuyReinforcement
            Assert.Equal(SharedSingletons.Game.InGameUsers.LocalUser.UniqueId, SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(reinforcement).UserId);
        }
    }
}
