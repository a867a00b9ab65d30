/*
 * Tests the clothes shop that opens from the hero upgrades window. The tests cover buying with MO,
 * wearing an item, saving the loadout, crafting a collectible from its parts, the redirect to the
 * money shop and saving per hero. OpenWardrobe can start a fresh lobby, and then clicks through to
 * the shop with the hat selected. SavedClothes reads back what was stored under the hero's
 * "-equip" data key. The tests check both the UI, through Shown, and the data in Me, after waiting
 * for asynchronous updates.
 */
using System.Linq;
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
    public class ClothesTests
    {
        private const string Shop = "Canvas/ShopClothesPanel/";

        /// <summary>Opens a new player's lobby, then the clothes shop as the hero upgrades window's customize button does, on the hat.</summary>
        private static void OpenWardrobe(bool newPlayer = true)
        {
            // Passing false keeps the current session and loadout, which the last test needs to
            // reopen the shop after switching heroes.
            if (newPlayer)
            {
                // The equipment manager is logged out before the lobby opens, so each test starts
                // from a new player's loadout.
                EquipmentManager.OnLogOut();
                LobbyStart.Open();
                // A fixed 300-step wait while the login windows come and go; its false result is
                // ignored.
                LobbyStart.RunUntil(() => false, 300);
            }

            InputScript.Click("Canvas/MatchGamePanel/ShowUpgradesPanel");
            InputScript.Click("Canvas/CharacterUpgradeBlock/OnCustomizeButtonClick");
            // Five steps let the shop panel build its grid before an item in it is clicked.
            LobbyStart.RunUntil(() => false, 5);
            InputScript.Click(Shop + "scroll/grid/Clothes-Hat");
        }

        private static string[] SavedClothes(string hero)
        {
            // Parses the JSON stored under the hero's key into an Equipment and returns its
            // clothes array; callers wait for the key before reading it.
            return new Equipment(PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(Me.Data[hero + "-equip"]), true).clothes;
        }

        [Fact]
        public void AClothIsBoughtWithMoneyPutOnTheHeroAndKeptInTheLoadout()
        {
            OpenWardrobe();
            Assert.Equal(PanelType.ShopClothesPanel, WindowManager.GetLastPanelType());
            // The price label reads 100, the same amount MO drops by after the purchase.
            Assert.Equal("100", GameObject.Find(Shop + "scroll/grid/Clothes-Hat/price").GetComponent<UnityEngine.UI.Text>().text);

            InputScript.Click(Shop + "OnBuy");
            // OnTakeOn shows only once the purchase has completed, so it serves as the wait
            // condition.
            Assert.True(LobbyStart.RunUntil(() => Shown(Shop + "OnTakeOn")));
            Assert.Equal(1000 - 100, Me.Currency["MO"]);
            Assert.Contains(Me.Inventory, i => i.ItemId == "Clothes-Hat");

            InputScript.Click(Shop + "OnTakeOn");
            Assert.True(Shown(Shop + "OnTakeOff"));
            InputScript.Click(Shop + "OnBack");
            // Leaving the shop is what saves the loadout: the test waits for the Armorer's entry
            // and then for the hat among its clothes.
            Assert.True(LobbyStart.RunUntil(() => Me.Data.ContainsKey("Character-Armorer-equip") && SavedClothes("Character-Armorer").Contains("Clothes-Hat")));
            Assert.Equal(new[] { "Clothes-Hat" }, EquipmentManager.Clothes);
        }

        [Fact]
        public void ACollectibleBoughtWithNoPartsIsChargedOnceGivenWholeAndCrafted()
        {
            OpenWardrobe();
            InputScript.Click(Shop + "scroll/grid/Clothes-Cloak");
            Assert.Equal("200", GameObject.Find(Shop + "scroll/grid/Clothes-Cloak/price").GetComponent<UnityEngine.UI.Text>().text);

            InputScript.Click(Shop + "OnBuy");
            // A collectible bought with no parts arrives as an item with RemainingUses 2, and the
            // buy button stays shown.
            Assert.True(LobbyStart.RunUntil(() => PlayFabInventoryCtrl.GetItemById("Clothes-Cloak") != null && Shown(Shop + "OnBuy")));
            Assert.Equal(2, Me.Inventory.Single(i => i.ItemId == "Clothes-Cloak").RemainingUses);
            InputScript.Click(Shop + "OnBuy"); // nothing is missing now: nothing to pay for
            LobbyStart.RunUntil(() => false, 30);
            // The second click charged nothing: MO is down only by the 200 of the first purchase.
            Assert.Equal(1000 - 200, Me.Currency["MO"]);

            // With no parts missing, crafting makes the item wearable, which shows OnTakeOn.
            InputScript.Click(Shop + "OnCreate");
            Assert.True(LobbyStart.RunUntil(() => Shown(Shop + "OnTakeOn")));
        }

        [Fact]
        public void TooLittleMoneyOpensTheShopsMoneyTabWithNothingBought()
        {
            OpenWardrobe();
            // MO is lowered locally and then pushed with UpdateUserInfo, so the shop compares 60
            // against the hat's 100.
            Me.Currency["MO"] = 60;
            bool updated = false;
            PlayFabUserInfoCtrl.UpdateUserInfo(result => updated = true);
            Assert.True(LobbyStart.RunUntil(() => updated));

            InputScript.Click(Shop + "OnBuy");
            Assert.Equal(PanelType.ShopPanel, WindowManager.GetLastPanelType()); // the shop's money
            // A fixed wait, so that any purchase would land before the balance and inventory are
            // checked.
            LobbyStart.RunUntil(() => false, 30);
            Assert.Equal(60, Me.Currency["MO"]);
            Assert.DoesNotContain(Me.Inventory, i => i.ItemId == "Clothes-Hat");
        }

        [Fact]
        public void TheWardrobeShowsAndSavesTheClothesOfTheHeroNowSelected()
        {
            OpenWardrobe();
            InputScript.Click(Shop + "OnBuy");
            Assert.True(LobbyStart.RunUntil(() => Shown(Shop + "OnTakeOn")));
            InputScript.Click(Shop + "OnTakeOn");
            InputScript.Click(Shop + "OnBack");
            Assert.True(LobbyStart.RunUntil(() => Me.Data.ContainsKey("Character-Armorer-equip")));

            // Another hero, bought and selected in the lobby, wears nothing yet.
            InputScript.Click("Character-Skunk(Clone)");
            // One step lets the hero selection take effect before the buy button is clicked.
            LobbyStart.RunUntil(() => false, 1);
            InputScript.Click("Canvas/MatchGamePanel/CharactersPanel/OnClickBuyCharacterButton");
            // The wait covers both the purchase of the hero and the CannotChangeCharacters flag
            // clearing, before heroes are clicked again.
            Assert.True(LobbyStart.RunUntil(() => PlayFabCharacterCtrl.IsAvailableCharacter("Character-Skunk") && !CharactersPanel.CannotChangeCharacters));
            EquipmentSlotsController.instance.AddToSlots("Gun-Shotgun"); // a hero changes while the loadout is complete
            // Selecting the Armorer and then the Skunk passes through a hero that has clothes and
            // ends with the Skunk selected, as checked below.
            foreach (string hero in new[] { "Character-Armorer", "Character-Skunk" })
            {
                InputScript.Click(hero + "(Clone)");
                LobbyStart.RunUntil(() => false, 1);
            }

            Assert.Equal("Character-Skunk", EquipmentManager.SelectedCharacterId);
            // false keeps the session, so the shop opens for the Skunk now selected.
            OpenWardrobe(false);
            // The hat is owned but the Skunk wears nothing, so OnTakeOn shows rather than
            // OnTakeOff.
            Assert.True(Shown(Shop + "OnTakeOn"));
            InputScript.Click(Shop + "OnBack");
            Assert.True(LobbyStart.RunUntil(() => Me.Data.ContainsKey("Character-Skunk-equip")));
            // The Skunk's saved clothes are empty, while the Armorer's still hold only the hat.
            Assert.Empty(SavedClothes("Character-Skunk"));
            Assert.Equal(new[] { "Clothes-Hat" }, SavedClothes("Character-Armorer"));
        }
    }
}
