using System.Linq;
using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using Xunit;
using LobbyStart = Game.Tests.Lobby.Lobby;

namespace Game.Tests.Inventory
{
    public class WorkshopTests
    {
        private static PlayFabBackEnd.Player Me => PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);

        private static void Run(System.Action<System.Action> request)
        {
            bool done = false;
            request(() => done = true);
            Assert.True(LobbyStart.RunUntil(() => done));
        }

        [Fact]
        public void AQueuedItemShowsItsTimeLeftIsProducedAtOnceForItsPriceAndItsRewardIsCollected()
        {
            LobbyStart.Open();
            WorkshopRewards rewards = null;
            PlayFabWorkshopCtrl.OnNewRewardsGranted += r => rewards = r;
            Assert.Equal(5, PlayFabWorkshopCtrl.AllWorkshopItemsInfo["Consum-Medkit"].InstantPrice);

            Run(done => PlayFabWorkshopCtrl.AddItemToWorkShop("Consum-Medkit", "chests", 0, "ресурс", "GD", 10, done));
            Assert.Equal(40, Me.Currency["GD"]);
            Assert.Equal(1, PlayFabWorkshopCtrl.UsedSlots);
            Assert.False(PlayFabWorkshopCtrl.HasFreeSlots());
            Assert.NotNull(WorkshopPanel.GetInProductionItemInfoFromSlot(0).InProductionItemInfo.ReadyTime);

            Run(done => PlayFabWorkshopCtrl.InstantProduceItem(0, 1, done));
            Assert.True(LobbyStart.RunUntil(() => rewards != null));
            Assert.Equal("Consum-Medkit", rewards.ProducedItems.Single().ItemId);
            Assert.Equal(999, Me.Currency["MO"]);
            Assert.Equal(2, Me.Inventory.Single(i => i.ItemId == "Consum-Medkit").RemainingUses);
            Assert.Equal(0, PlayFabWorkshopCtrl.UsedSlots);
            Assert.Equal(1, PlayFabWorkshopCtrl.PlayerData.Level);

            rewards = null;
            Run(done => PlayFabWorkshopCtrl.AddItemToWorkShop("Consum-Medkit", "chests", 0, "ресурс", "GD", 10, done));
            Assert.True(LobbyStart.RunUntil(() => PlayFabWorkshopCtrl.HasReadyItems(), 100000));
            Run(done => PlayFabWorkshopCtrl.RefreshWorkshopInfo(done));
            Assert.True(LobbyStart.RunUntil(() => rewards != null));
            Assert.Equal(4, Me.Inventory.Single(i => i.ItemId == "Consum-Medkit").RemainingUses);
        }
    }
}
