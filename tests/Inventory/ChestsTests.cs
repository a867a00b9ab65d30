/*
 * Drives the lobby's chest panel through clicks, then checks the player's currencies, inventory
 * and the chest controller's container list. BuyAndShow buys a chest from the preview panel and
 * waits for exactly one container. It then opens the chests panel and returns the slot handler
 * found under that container's id, so each test has to start with no chest. One test waits out the
 * gold chest's timer and collects its rewards; the other covers a refused early opening, the paid
 * skip and a purchase refused for lack of GD.
 */
using System.Linq;
using LobbyStart = Game.Tests.Lobby.Lobby;
using static Game.Tests.Lobby.Lobby;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Inventory
{
    public class ChestsTests
    {
        private const string Chests = "Canvas/MatchGamePanel/MatchPanelChestsUIHandler/";

        /// <summary>Buys a chest of the button's type and opens the chests panel with its slot.</summary>
        private static ChestUIHandler BuyAndShow(string buyButton)
        {
            InputScript.Click(Chests + "ChestsPreviewPanelUIHandler/" + buyButton);
            // Count == 1 ties the lookup below to index 0; a container left over from earlier
            // makes this wait fail rather than pick a wrong slot.
            Assert.True(LobbyStart.RunUntil(() => PlayFabChestsCtrl.GetAllContainersInfoList().Count == 1));
            InputScript.Click(Chests + "OnChestButtonClick");
            // The slot's GameObject is named after the container id, so the same id is appended to
            // the panel path by later clicks.
            return GameObject.Find(Chests + "chestsPanel/" + PlayFabChestsCtrl.GetAllContainersInfoList()[0].containerId).GetComponent<ChestUIHandler>();
        }

        [Fact]
        public void ABoughtChestOpensWhenItsTimeIsUpAndItsRewardsAreShownAndKept()
        {
            LobbyStart.Open();
            ChestUIHandler slot = BuyAndShow("ChestGold");
            // The gold chest is paid in GD, so the balance has already dropped before its timer
            // runs.
            Assert.Equal(20, Me.Currency["GD"]);
            // IsReadyForOpen is passed as a method group, and the large step budget lets the
            // chest's timer run out.
            Assert.True(LobbyStart.RunUntil(slot.IsReadyForOpen, 100000));

            InputScript.Click(Chests + "chestsPanel/" + slot.Id);
            InputScript.Click("Canvas/OpenChestPanel/TapOnChest");
            // The cards appear some steps after the tap, so the first clone is awaited before it
            // is clicked.
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find("Canvas/OpenChestPanel/cardsGrid/Card(Clone)") != null));
            InputScript.Click("Canvas/OpenChestPanel/cardsGrid/Card(Clone)");
            EngineLoop.RunFrame();
            Assert.NotNull(GameObject.Find("Canvas/OpenChestPanel/closeButton"));
            InputScript.Click("Canvas/OpenChestPanel/OnCloseButton");

            // Collecting raises GD from 20 to 120, adds a medkit and removes the chest item from
            // Me.Inventory.
            Assert.Equal(120, Me.Currency["GD"]);
            Assert.Contains(Me.Inventory, i => i.ItemId == "Consum-Medkit");
            Assert.DoesNotContain(Me.Inventory, i => i.ItemClass == "chest");
            // InventorySnapshot is polled apart from Me.Inventory, so the medkit is awaited there
            // instead of asserted at once.
            Assert.True(LobbyStart.RunUntil(() => PlayFabInventoryCtrl.InventorySnapshot.Any(i => i.ItemId == "Consum-Medkit")));
            Assert.Empty(PlayFabChestsCtrl.GetAllContainersInfoList());
        }
    

        [Fact]
        public void AChestOpensOnlyWhenItsTimeIsUpOrAtOnceForTheSkipPriceAndIsBoughtOnlyWithTheDetailsItCosts()
        {
            LobbyStart.Open();
            ChestUIHandler slot = BuyAndShow("ChestBasic");
            bool? opened = null;
            // Opening through the controller before the timer ends must report false as the
            // callback's first argument.
            PlayFabChestsCtrl.OpenChest(slot.Id, (result, items, category, info) => opened = result);
            Assert.True(LobbyStart.RunUntil(() => opened != null));
            Assert.False(opened);
            Assert.Single(Me.Inventory, i => i.ItemClass == "chest");

            // Clicking an unready chest's slot pays the skip: MO drops by 61 from 1000 and the
            // chest leaves the inventory.
            InputScript.Click(Chests + "chestsPanel/" + slot.Id);
            Assert.True(LobbyStart.RunUntil(() => Me.Inventory.All(i => i.ItemClass != "chest")));
            Assert.Equal(1000 - 61, Me.Currency["MO"]);

            InputScript.Click(Chests + "ChestsPreviewPanelUIHandler/ChestGold");
            // The expected GD is written as the sum of the earlier changes: 50 - 20 - 30 + 50 =
            // 50.
            Assert.True(LobbyStart.RunUntil(() => Me.Currency["GD"] == 50 - 20 - 30 + 50));
            // GD is set too low for the basic chest, so the next purchase must be refused.
            Me.Currency["GD"] = 10;
            InputScript.Click(Chests + "ChestsPreviewPanelUIHandler/ChestBasic");
            // A predicate that never holds makes this a fixed 30-step wait, long enough for any
            // purchase to land before the checks.
            LobbyStart.RunUntil(() => false, 30);
            Assert.Equal(10, Me.Currency["GD"]);
            // Only the gold chest remains, so the refused basic chest added none.
            Assert.Single(Me.Inventory, i => i.ItemClass == "chest");
        }
    }
}
