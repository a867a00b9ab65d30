using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using Xunit;
using LobbyStart = Game.Tests.Lobby.Lobby;

namespace Game.Tests.Inventory
{
    public class UnlocksTests
    {
        private static PlayFabBackEnd.Player Me => PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);

        [Fact]
        public void ATimedUnlockEndsWhenItsDurationIsOverOrAtOnceForItsPrice()
        {
            LobbyStart.Open();
            bool? started = null;
            UnlockableItemsManager.StartUnlockItemWithId("Tower-Cannon", (result, id) => started = result);
            Assert.True(LobbyStart.RunUntil(() => started != null));
            Assert.True(started);
            Assert.DoesNotContain("\"Tower-Cannon\":\"\"", Me.ReadOnlyData["unlockItems"]); // its timer runs
            Assert.True(LobbyStart.RunUntil(() => UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Cannon") == UnlockableItemFrontendState.ItemUnlocked, 100000));

            started = null;
            UnlockableItemsManager.StartUnlockItemWithId("Tower-Laser", (result, id) => started = result);
            Assert.True(LobbyStart.RunUntil(() => started != null));
            bool? paid = null;
            UnlockableItemsManager.PayForUnlockItemWithId("Tower-Laser", (result, id) => paid = result);
            Assert.True(LobbyStart.RunUntil(() => paid != null));
            Assert.True(paid);
            Assert.Equal(1000 - 25, Me.Currency["MO"]);
            Assert.Equal(UnlockableItemFrontendState.ItemUnlocked, UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Laser"));
        }
    }
}
