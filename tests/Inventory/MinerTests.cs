/*
 * Checks the miner offered for sale and what buying it does: after a grant and an inventory
 * reload, the miner is active and the balances include its bonus, and a give-out claimed
 * afterwards reports false and leaves GD unchanged.
 */
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;
using LobbyStart = Game.Tests.Lobby.Lobby;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Inventory
{
    public class MinerTests
    {
        [Fact]
        public void TheMinerForSaleIsShownAndABoughtMinerGivesOutItsPartOncePerDay()
        {
            LobbyStart.Open();
            // The miner info arrives some steps after the lobby opens, so it is awaited before the
            // button is clicked.
            Assert.True(LobbyStart.RunUntil(() => PlayFabMinerCtrl.HasMinersInfo));
            InputScript.Click("Canvas/MatchGamePanel/MinerLobbyButton/OnButtonClick");
            Assert.Equal("Miner11", PlayFabMinerCtrl.GetAvailableForBuyMinerInfo().Id);
            Assert.Equal("100", GameObject.Find("Canvas/MinerInfoPanel/content/minerInfoContainer/Miner(Clone)/bonusValueText").GetComponent<UnityEngine.UI.Text>().text);

            // The store has been paid for the miner's bundle: the back end grants it, the client reloads its inventory.
            PlayFabBackEnd.Grant(Me, "5", PlayFabBackEnd.FindCatalogItem("5", "solletia.flex.su.miner11"));
            PlayFabInventoryCtrl.UpdateInventory();
            // ?. with == true keeps the wait false until an active miner exists.
            Assert.True(LobbyStart.RunUntil(() => PlayFabMinerCtrl.GetActiveMinerInfo()?.IsMinerActivated == true));
            // MO gains the 100 bonus shown plus 5, and GD goes from 50 to 70.
            Assert.Equal(1000 + 100 + 5, Me.Currency["MO"]);
            Assert.Equal(50 + 20, Me.Currency["GD"]);

            bool? claimed = null;
            // The claim reports false through its callback, and GD stays at 70.
            PlayFabMinerCtrl.GiveOutPartMiner(result => claimed = result);
            Assert.True(LobbyStart.RunUntil(() => claimed != null));
            Assert.False(claimed);
            Assert.Equal(70, Me.Currency["GD"]);
        }
    }
}
