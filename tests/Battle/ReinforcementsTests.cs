/*
 * Equips a reinforcement in the lobby's common slots, joins a battle, and buys it with its HUD
 * button. The result is checked on the client's object container, and ownership is checked through
 * the object's user id.
 */
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using MatchServer;
using Player;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Battle
{
    public class ReinforcementsTests
    {
        private const string Selector = "Canvas/CharacterEquipmentPanel/equipmentListPanel/weaponsSelector";

        [Fact]
        public void TheTitlesReinforcementIsListedAndPutInTheLoadoutInTheLobbyAndItsButtonInTheBattleBuysItWhichTheServerSpawnsForThePlayer()
        {
            Lobby.Lobby.Open();
            InputScript.Click("Canvas/MatchGamePanel/OnEquipmentToCommonSlots");
            // The grid item's name carries the reinforcement's config id.
            InputScript.Click(Selector + "/grid/0000reinforce-support");
            InputScript.Click(Selector + "/acceptBtn");
            InputScript.Click("Canvas/CharacterEquipmentPanel/ClickBack");
            InputScript.Click(Battle.MatchButton);
            // Not asserted; it waits for the local unit to spawn before the HUD is read.
            Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit() != null);
            Assert.Contains("reinforcements/slot1/holder/reinforcementPrefab(Clone)/cost: text \"15\"", InputScript.Show("UIBattleManager/reinforcements"));
            // The config is looked up to find the spawned object by it below.
            var reinforcement = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>("reinforce-support");

            InputScript.Touch("UIBattleManager/reinforcements/slot1", "0 0");
            // The spawned object appearing in the container is the sign that the purchase went
            // through.
            Assert.True(Lobby.Lobby.RunUntil(() => SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(reinforcement) != null, 10));
            Assert.Equal(628447261, Server.Commands[Server.Commands.Count - 1].Hash); // CmdBuyReinforcement
            // The spawned reinforcement belongs to the local user.
            Assert.Equal(SharedSingletons.Game.InGameUsers.LocalUser.UniqueId, SharedSingletons.Game.ModeData.ObjectsContainer.GetFirstObjectByConfig(reinforcement).UserId);
        }
    }
}
