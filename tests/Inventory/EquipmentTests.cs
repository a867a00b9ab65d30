/*
 * Tests the equipment list. The tests cover listing and equipping guns, duplicate guns at login,
 * timed unlocks and paying to finish them, upgrades paid in GD with a free first speed-up, the
 * funds window, and the selling of excess parts and obsolete items. Open starts a new player's
 * lobby, and OpenEquipment also opens the list of guns, towers and reinforcements. Click wraps
 * ClickUntil, so a test fails when its condition does not hold within the step budget. Currency
 * that a test changes locally is pushed with UpdateUserInfo and awaited before any UI that checks
 * prices is used.
 */
using System.Linq;
using Player;
using PlayFab;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LobbyStart = Game.Tests.Lobby.Lobby;
using static Game.Tests.Lobby.Lobby;

namespace Game.Tests.Inventory
{
    public class EquipmentTests
    {
        private const string Grid = "Canvas/CharacterEquipmentPanel/equipmentListPanel/weaponsSelector/";
        private const string Upgrades = "Canvas/CharacterEquipmentPanel/equipmentListPanel/UpgradesDescriptionPanel/";

        /// <summary>Opens a new player's lobby, whose login windows come and go, as the start's input waits for them.</summary>
        private static void Open()
        {
            EquipmentManager.OnLogOut();
            LobbyStart.Open();
            LobbyStart.RunUntil(() => false, 300);
        }

        /// <summary>Opens the lobby and its equipment list of guns, towers and reinforcements.</summary>
        private static void OpenEquipment()
        {
            Open();
            InputScript.Click("Canvas/MatchGamePanel/OnEquipmentToCommonSlots");
            EngineLoop.RunFrame(); // the buttons of an earlier opening are destroyed at the frame's end
        }

        /// <summary>
        /// Clicks path, then runs up to frames steps until until returns true; the default 600 is
        /// raised for waits on timers.
        /// </summary>
        private static void Click(string path, System.Func<bool> until, int frames = 600)
        {
            Assert.True(LobbyStart.ClickUntil(path, until, frames));
        }

        [Fact]
        public void ThePlayersGunsAreListedAndAGunEquippedIntoASlotIsKept()
        {
            OpenEquipment();
            // The grid lists the common items in this order, read from each button's child Text.
            Assert.Equal(new[] { "Gun-Shotgun", "Tower-Cannon", "Tower-Laser", "reinforce-support" },
                GameObject.Find(Grid + "grid").transform.Cast<Transform>().Select(button => button.GetComponentInChildren<Text>().text));
            Assert.True(Shown(Grid + "uniqueGrid/0000Gun-Sword")); // the hero's own gun

            // acceptBtn equips the selected shotgun, and slots hold the item's instance id rather
            // than its class, as the next two lines check.
            InputScript.Click(Grid + "acceptBtn");
            string shotgun = Me.Inventory.Single(i => i.ItemId == "Gun-Shotgun").ItemInstanceId;
            Assert.Contains(shotgun, EquipmentSlotsController.instance.GetSelectedWeapons());
            // Going back saves the Armorer's equipment with the shotgun's instance id in it.
            Click("Canvas/CharacterEquipmentPanel/ClickBack", () => Me.Data.TryGetValue("Character-Armorer-equip", out string saved) && saved.Contains(shotgun));

            // With the cached equipment cleared, the user data is fetched again and passed to
            // UpdateEquip, so GunClasses comes from the saved ids.
            PlayFabEquipmentCtrl.CharactersEquipments.Clear();
            bool loaded = false;
            PlayFabClientAPI.GetUserData(new PlayFab.ClientModels.GetUserDataRequest(), result => { EquipmentManager.UpdateEquip(result.Data); loaded = true; }, null);
            Assert.True(LobbyStart.RunUntil(() => loaded));
            Assert.Contains("Gun-Shotgun", EquipmentManager.GunClasses);
        }

        [Fact]
        public void AGunHeldTwiceIsSoldAtTheNextLogin()
        {
            Open();
            string kept = Me.Inventory.Single(i => i.ItemId == "Gun-Shotgun").ItemInstanceId;
            // A second shotgun is granted directly, so the player holds two of them before the
            // next login.
            PlayFabBackEnd.Grant(Me, "5", PlayFabBackEnd.FindCatalogItem("5", "Gun-Shotgun"));

            // Logging out and back in with the existing device id runs the login again with two
            // shotguns held.
            Account.Screen.LogOut();
            InputScript.Click("Canvas/UserPanel/OnExistDeviceIdLogin");
            Assert.True(LobbyStart.RunUntil(() => Account.Screen.InLobby() && PlayFabInventoryGuns.AllPlayerGunClasses.Count(gun => gun == "Gun-Shotgun") == 1));
            // The shotgun held first is the one kept.
            Assert.Equal(kept, Me.Inventory.Single(i => i.ItemId == "Gun-Shotgun").ItemInstanceId);
        }

        [Fact]
        public void ATimedUnlockStartsEndsWhenItsTimeIsUpOrIsPaidToFinish()
        {
            OpenEquipment();
            InputScript.Click(Grid + "grid/0000Tower-Cannon");
            // Starting the unlock records Tower-Cannon under unlockItems in the read-only data.
            Click(Grid + "startUnlockBtn", () => Me.ReadOnlyData.TryGetValue("unlockItems", out string unlocks) && unlocks.Contains("Tower-Cannon"));
            // 100000 steps let the unlock's timer run out.
            Assert.True(LobbyStart.RunUntil(() => UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Cannon") == UnlockableItemFrontendState.ItemUnlocked, 100000));
            InputScript.Click(Grid + "grid/0000Tower-Cannon");
            InputScript.Click(Grid + "acceptBtn");
            Assert.Equal(new[] { "Tower-Cannon" }, EquipmentSlotsController.instance.GetSelectedTowers());

            InputScript.Click(Grid + "grid/0000Tower-Laser");
            // The duration label is compared exactly as rendered, trailing space included.
            Assert.Equal("1common_hour_small ", GameObject.Find(Grid + "unlockDurationLabel").GetComponent<Text>().text);
            // Once the timer has started, buyUnlockBtn offers to pay for finishing it.
            Click(Grid + "startUnlockBtn", () => Shown(Grid + "buyUnlockBtn"), 100000);
            // 20 MO is below the finishing price, so the buy click opens the money shop and
            // charges nothing.
            Me.Currency["MO"] = 20;
            bool updated = false;
            PlayFabUserInfoCtrl.UpdateUserInfo(result => updated = true);
            Assert.True(LobbyStart.RunUntil(() => updated));
            InputScript.Click(Grid + "buyUnlockBtn");
            Assert.Equal(PanelType.ShopPanel, WindowManager.GetLastPanelType()); // too little money: the shop's money
            Assert.Equal(20, Me.Currency["MO"]);
            // The money shop is popped so the equipment list can be reopened below.
            WindowManager.PopCurrentPanel();

            Me.Currency["MO"] = 1000;
            updated = false;
            PlayFabUserInfoCtrl.UpdateUserInfo(result => updated = true);
            Assert.True(LobbyStart.RunUntil(() => updated));
            InputScript.Click("Canvas/MatchGamePanel/OnEquipmentToCommonSlots");
            InputScript.Click(Grid + "grid/0000Tower-Laser");
            Click(Grid + "buyUnlockBtn", () => Shown(Grid + "acceptBtn"), 100000);
            // Finishing the unlock charged 25 MO from 1000.
            Assert.Equal(1000 - 25, Me.Currency["MO"]);
            Assert.Equal(UnlockableItemFrontendState.ItemUnlocked, UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Laser"));
        }

        [Fact]
        public void AGunIsUpgradedForItsDetailsTheFirstSpeedUpIsFreeAndTheNextCostsMoney()
        {
            OpenEquipment();
            InputScript.Click(Grid + "grid/0000Gun-Shotgun");
            InputScript.Click(Grid + "upgradeButton");
            Text damage = GameObject.Find(Upgrades + "weaponsStatsLineController/currentValueText").GetComponent<Text>();
            // Damage before the upgrade; it reads 22 after one level.
            Assert.Equal("20", damage.text);
            // Starting the upgrade takes 10 GD of 50 and starts a timer, for which the free
            // speed-up block is offered.
            Click(Upgrades + "upgradeButton", () => Shown(Upgrades + "upgradeNowPanel/freeUpgradeNowBlock"));
            Assert.Equal(50 - 10, Me.Currency["GD"]);
            // Level 0 marks the first upgrade as done, and the free speed-up leaves MO at 1000.
            Click(Upgrades + "upgradeNowPanel/freeUpgradeNowBlock", () => PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem("Gun-Shotgun").GetCurrentLevel() == 0);
            Assert.Equal(1000, Me.Currency["MO"]);
            Assert.True(LobbyStart.RunUntil(() => damage.text == "22"));
            // The next upgrade's GD price is 20, the same amount GD drops by below.
            Assert.Equal("20", GameObject.Find(Upgrades + "currencyUpgradeAmount").GetComponent<Text>().text);

            Click(Upgrades + "upgradeButton", () => Shown(Upgrades + "upgradeNowPanel/upgradeNowBlock"));
            // The second speed-up is paid: GD ends at 50 - 10 - 20 = 20, and MO ends 2 lower.
            Click(Upgrades + "upgradeNowPanel/upgradeNowBlock", () => PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem("Gun-Shotgun").GetCurrentLevel() == 1);
            Assert.Equal(50 - 10 - 20, Me.Currency["GD"]);
            Assert.Equal(1000 - 2, Me.Currency["MO"]);
        }

        [Fact]
        public void TooFewDetailsShowTheFundsWindowWhoseTransferBuysTheMissingDetailsWithMoney()
        {
            OpenEquipment();
            // 4 GD is below the 10 that the upgrade needs.
            Me.Currency["GD"] = 4;
            bool updated = false;
            PlayFabUserInfoCtrl.UpdateUserInfo(result => updated = true);
            Assert.True(LobbyStart.RunUntil(() => updated));
            InputScript.Click(Grid + "grid/0000Gun-Shotgun");
            InputScript.Click(Grid + "upgradeButton");
            InputScript.Click(Upgrades + "upgradeButton");
            // The refused click starts nothing, so no upgrade entry appears in the read-only data.
            Assert.False(Me.ReadOnlyData.ContainsKey("playerUnlockableUpgradeItems"));

            // The transfer buys the missing GD with MO, spending all 4 GD and 2 MO, and the
            // upgrade starts.
            Click("Canvas/Notifications/InsufficientFunds(Clone)/OnTransferButton", () => Shown(Upgrades + "upgradeNowPanel"));
            Assert.Equal(0, Me.Currency["GD"]);
            Assert.Equal(1000 - 2, Me.Currency["MO"]);
        }

        [Fact]
        public void ExcessPartsAreSoldAtOnceAndOnReturningToTheLobbyObsoleteItemsAreSoldAndOldGunsConverted()
        {
            const string chests = "Canvas/MatchGamePanel/MatchPanelChestsUIHandler/";
            Open();
            // A basic chest is bought for 61 MO and opened at once; the player ends with 10 Scout
            // chips and 10 MO more, so the excess has been sold.
            InputScript.Click(chests + "ChestsPreviewPanelUIHandler/ChestBasic");
            Assert.True(LobbyStart.RunUntil(() => PlayFabChestsCtrl.GetAllContainersInfoList().Count == 1));
            InputScript.Click(chests + "OnChestButtonClick");
            Click(chests + "chestsPanel/" + PlayFabChestsCtrl.GetAllContainersInfoList()[0].containerId,
                () => Me.Inventory.FirstOrDefault(i => i.ItemId == "Chip-Character-Scout")?.RemainingUses == 10);
            Assert.Equal(1000 - 61 + 10, Me.Currency["MO"]);

            // Going to settings and back returns to the lobby, which sells obsolete items and
            // converts old guns, shown by the panel's completeLabel.
            InputScript.Click("Canvas/MatchGamePanel/OnSettings");
            Click("Canvas/SettingsPanel/OnTapBackButton", () => Shown("Canvas/MatchGamePanel/ObsoleteSalingPanel/contentObject/completeLabel"));
            // Hat-Old and Shotgun-Old are gone, a single Gun-Shotgun remains, and the sale adds 40
            // MO.
            Assert.DoesNotContain(Me.Inventory, i => i.ItemId == "Hat-Old" || i.ItemId == "Shotgun-Old");
            Assert.Single(Me.Inventory, i => i.ItemId == "Gun-Shotgun");
            Assert.Equal(1000 - 61 + 10 + 40, Me.Currency["MO"]);
            // completeBtn hides the selling panel's content.
            InputScript.Click("Canvas/MatchGamePanel/ObsoleteSalingPanel/contentObject/completeBtn");
            Assert.False(Shown("Canvas/MatchGamePanel/ObsoleteSalingPanel/contentObject"));
        }
    }
}
