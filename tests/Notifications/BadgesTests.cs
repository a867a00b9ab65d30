/*
 * Checks the lobby's clothes badges against the back end. Granting an item and reloading the
 * inventory marks it as new, shows the badge and keeps its id under a per-player prefs key until
 * it is removed as seen. Holding both parts of the cloak shows the craft badge until the cloak is
 * crafted. GrantCloakPart and Craft are shared steps; Craft returns the back end's answer, or null
 * if none arrives within 30 frames.
 */
using System.Linq;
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
            // The key ends in the signed-in id, so each player's new items are kept apart.
            string prefsKey = "newPlayerItems-" + PlayFabCtrl.PlayFabId;

            // The server grants a hat (a purchase, a coupon); the game reloads the inventory.
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            PlayFabBackEnd.Grant(player, "chests", PlayFabBackEnd.FindCatalogItem("chests", "Clothes-Hat"));
            PlayFabInventoryCtrl.UpdateInventory();
            // The reload is asynchronous, so up to 30 frames are run until the badge appears.
            Assert.True(Lobby.Lobby.RunUntil(() => GameObject.Find(Badge) != null, 30));
            Assert.True(PanelsNotificationsHandler.HasNewItem("Clothes-Hat"));
            Assert.Contains("Clothes-Hat", PlayerPrefs.GetString(prefsKey));

            // The shop lists the hat: seen, it is no longer new.
            PanelsNotificationsHandler.RemoveItem("Clothes-Hat");
            Assert.Null(GameObject.Find(Badge));
            Assert.DoesNotContain("Clothes-Hat", PlayerPrefs.GetString(prefsKey));

            // A later reload finds no new clothes.
            PlayFabInventoryCtrl.UpdateInventory();
            // The result is ignored: the 30 frames only give the badge a chance to come back
            // before the check below.
            Lobby.Lobby.RunUntil(() => GameObject.Find(Badge) != null, 30);
            Assert.Null(GameObject.Find(Badge));
        }

        private const string CraftBadge = "Canvas/MatchGamePanel/clothesNotifications/craftIcon";

        /// <summary>The server grants a part of the cloak (a chest, a reward); the game reloads the inventory.</summary>
        private static void GrantCloakPart()
        {
            PlayFabBackEnd.Player player = PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId);
            PlayFabBackEnd.Grant(player, "chests", PlayFabBackEnd.FindCatalogItem("chests", "Clothes-Cloak"));
            PlayFabInventoryCtrl.UpdateInventory();
            // Five frames let the reload be handled before the caller looks at the badges.
            EngineLoop.RunFrames(5);
        }

        private static bool? Craft()
        {
            bool? crafted = null;
            // The callback stores the result; crafted stays null until it is called, and RunUntil
            // below waits on that.
            PlayFabInventoryCtrl.CreateCollectibleItem(PlayFabInventoryCtrl.GetItemById("Clothes-Cloak").ItemInstanceId, result => crafted = result);
            Lobby.Lobby.RunUntil(() => crafted != null, 30);
            return crafted;
        }

        [Fact]
        public void AllThePartsOfAClothShowTheCraftBadgeUntilItIsCrafted()
        {
            Lobby.Lobby.Open();
            GrantCloakPart();
            GrantCloakPart();
            // With two parts both the craft badge and the clothes badge show.
            Assert.NotNull(GameObject.Find(CraftBadge));
            Assert.NotNull(GameObject.Find(Badge));

            // The shop's create button.
            Assert.True(Craft());
            EngineLoop.RunFrames(5);
            Assert.Null(GameObject.Find(CraftBadge));
            Assert.Null(GameObject.Find(Badge));
        }

        [Fact]
        public void AClothIsCraftedOnlyFromAllItsPartsAndOnce()
        {
            Lobby.Lobby.Open();
            GrantCloakPart();
            Assert.Null(GameObject.Find(CraftBadge));
            // With one part crafting is refused; after a second part it succeeds once and a repeat
            // is refused.
            Assert.False(Craft());

            GrantCloakPart();
            Assert.True(Craft());
            Assert.False(Craft());
            // The back end marks the crafted item by setting created to true in its custom data.
            Assert.Equal("true", PlayFabBackEnd.FindPlayer(PlayFabCtrl.PlayFabId).Inventory.Single(i => i.ItemId == "Clothes-Cloak").CustomData["created"]);
        }
    }
}
