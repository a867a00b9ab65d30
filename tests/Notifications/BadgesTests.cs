using PlayFab;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Notifications
{
    public class BadgesTests
    {
        private const string Badge = "Canvas/MatchGamePanel/clothesNotifications/notificationIcon";

        [Fact]
        public void NewClothesShowTheBadgeKeptInThePrefsUntilSeen()
        {
            Lobby.Lobby.Open();
            Assert.Null(GameObject.Find(Badge));
            string prefsKey = "newPlayerItems-" + PlayFabCtrl.PlayFabId;

            // The server grants a hat (a purchase, a coupon); the game reloads the inventory.
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            PlayFabBackEnd.Grant(player, "chests", PlayFabBackEnd.FindCatalogItem("chests", "Clothes-Hat"));
            PlayFabInventoryCtrl.UpdateInventory();
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Badge) != null, 30));
            Assert.True(PanelsNotificationsHandler.HasNewItem("Clothes-Hat"));
            Assert.Contains("Clothes-Hat", PlayerPrefs.GetString(prefsKey));

            // The shop lists the hat: seen, it is no longer new.
            PanelsNotificationsHandler.RemoveItem("Clothes-Hat");
            Assert.Null(GameObject.Find(Badge));
            Assert.DoesNotContain("Clothes-Hat", PlayerPrefs.GetString(prefsKey));

            // A later reload finds no new clothes.
            PlayFabInventoryCtrl.UpdateInventory();
            Lobby.Lobby.RunUntil(() => GameObject.Find(Badge) != null, 30);
            Assert.Null(GameObject.Find(Badge));
        }
    }
}
