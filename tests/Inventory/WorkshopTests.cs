/*
 * Drives the workshop panel with clicks and frame runs, starting from a lobby opened as it is
 * after the tutorial. It checks queueing, instant production, collection on time and the refusals
 * for a busy slot or too little currency, both on screen and in the back end's player record read
 * through Me. OpenResources must run first: Queue clicks the add button on the resources tab that
 * OpenResources opens.
 */
using System.Linq;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LobbyStart = Game.Tests.Lobby.Lobby;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Inventory
{
    public class WorkshopTests
    {
        private const string Main = "Canvas/WorkshopPanel/mainPanel/";
        private const string Medkit = Main + "resourcesTab/WorkshopItem(Clone)/";
        /// <summary>
        /// Internal, so other test classes can reach the first slot; (Clone) is part of the
        /// instantiated item's name in the path.
        /// </summary>
        internal const string Slot = Main + "slotsHolder/WorkshopItem(Clone)/";

        /// <summary>Opens the workshop's resources from the lobby's workshop button.</summary>
        internal static void OpenResources()
        {
            LobbyStart.Open();
            // The condition never holds, so this always runs exactly 300 frames and returns false,
            // and the result is not asserted.
            LobbyStart.RunUntil(() => false, 300); // the lobby's login windows come and go
            InputScript.Click("Canvas/MatchGamePanel/WorkshopLobbyButton/OnClick");
            InputScript.Click(Main + "ShowResources");
        }

        internal static void Queue()
        {
            InputScript.Click(Medkit + "OnAddButtonClick");
            // Waits up to the default 600 frames for the slot's instant-produce button, which only
            // appears once the item is in production.
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find(Slot + "OnInstantProdecuButtonClick") != null));
        }

        [Fact]
        public void AQueuedItemShowsItsTimeLeftIsProducedAtOnceForItsPriceAndItsRewardIsShown()
        {
            OpenResources();
            // Before anything is queued, the medkit's price label reads 10.
            Assert.Equal("10", GameObject.Find(Medkit + "OnAddButtonClick/price").GetComponent<Text>().text);
            Queue();
            // Queueing takes GD from the back end's balance, and 40 is the expected remainder.
            Assert.Equal(40, Me.Currency["GD"]);
            // Only the timer's leading digit is checked, so the rest of its format doesn't matter.
            Assert.StartsWith("2", GameObject.Find(Slot + "timerText").GetComponent<Text>().text);

            InputScript.Click(Slot + "OnInstantProdecuButtonClick");
            Assert.NotNull(GameObject.Find("Canvas/WorkshopPanel/WorkshopSpeedUpProductionWindow/panel"));
            InputScript.Click("Canvas/WorkshopPanel/WorkshopSpeedUpProductionWindow/OnClickInstantProduceButton");
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find("Canvas/WorkshopPanel/WorkshopRewardsPanel/producedItemsPanel/producedItemsContainer/WorkshopReward(Clone)") != null));
            // Instant production is paid in MO: 2 is taken from the starting 1000.
            Assert.Equal(1000 - 2, Me.Currency["MO"]);
            // The produced medkit is in the back end's inventory with 2 uses; Single also fails if
            // there is more than one medkit item.
            Assert.Equal(2, Me.Inventory.Single(i => i.ItemId == "Consum-Medkit").RemainingUses);
            InputScript.Click("Canvas/WorkshopPanel/WorkshopRewardsPanel/OnButtonOkClick");
            Assert.Null(GameObject.Find("Canvas/WorkshopPanel/WorkshopRewardsPanel/producedItemsPanel"));
            // After OK the slot is empty again, and its text reads 1.
            Assert.Equal("1", GameObject.Find(Slot + "emptySlotText").GetComponent<Text>().text);
        }

        [Fact]
        public void AnItemIsCollectedWhenItsTimeIsUpAndNeedsAFreeSlotAndItsPrice()
        {
            OpenResources();
            Queue();
            // A second add while the one slot is busy shows the slots warning, and the progress
            // list still holds one entry.
            InputScript.Click(Medkit + "OnAddButtonClick");
            Assert.NotNull(GameObject.Find("Canvas/Notifications/WorkshopSlotsWarning(Clone)"));
            Assert.Single(PlayFabWorkshopCtrl.PlayerData.Progress);

            // Allows up to 100000 frames for the production time to run out and the get button to
            // appear.
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find(Slot + "OnGetButtonClick") != null, 100000));
            InputScript.Click(Slot + "OnGetButtonClick");
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find("Canvas/WorkshopPanel/WorkshopRewardsPanel/producedItemsPanel") != null));
            Assert.Equal(2, Me.Inventory.Single(i => i.ItemId == "Consum-Medkit").RemainingUses);
            // Collecting on time costs nothing, so MO stays at 1000.
            Assert.Equal(1000, Me.Currency["MO"]);

            // GD is lowered to 5, below the price of 10, in the back end only; the user info
            // reload carries it into the game before the next add.
            Me.Currency["GD"] = 5;
            bool updated = false;
            PlayFabUserInfoCtrl.UpdateUserInfo(result => updated = true);
            Assert.True(LobbyStart.RunUntil(() => updated));
            InputScript.Click(Medkit + "OnAddButtonClick");
            Assert.NotNull(GameObject.Find("Canvas/Notifications/InsufficientFunds(Clone)"));
            // The unaffordable add leaves the production list empty.
            Assert.Empty(PlayFabWorkshopCtrl.PlayerData.Progress);
        }
    }
}
