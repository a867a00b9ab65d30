/*
 * Tests the consumables panel's drag-and-drop slots and how their contents are saved to the hero's
 * equipment data. Open starts a new player's lobby and grants a medkit, waiting for the inventory
 * reload. It then saves the default loadout, so slot0 holds CI-Heal and the medkit shows in the
 * grid. Saved looks for an exact consumableItems array in the raw JSON under the Armorer's key, so
 * the order and quoting of the items matter. One test makes the medkit in the workshop instead,
 * through WorkshopTests helpers.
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
    public class ConsumablesTests
    {
        private const string Panel = "Canvas/ConsumableItemsPanel/";
        /// <summary>
        /// Grid and slot children are named with a 0000 prefix before the item id; paths below are
        /// built in the same form.
        /// </summary>
        private const string Medkit = Panel + "DragAndDropArea/selector/grid/0000Consum-Medkit";
        private const string Slot0 = Panel + "DragAndDropArea/slot0";

        /// <summary>
        /// Opens a new player's lobby with a medkit in the inventory and the loadout that the match button saves for a
        /// new player (the default consumable in the first slot).
        /// </summary>
        private static void Open()
        {
            EquipmentManager.OnLogOut();
            LobbyStart.Open();
            LobbyStart.RunUntil(() => false, 300);
            // The grant is followed by UpdateInventory, whose callback is awaited before the
            // medkit is looked for in the grid.
            PlayFabBackEnd.Grant(Me, "chests", PlayFabBackEnd.FindCatalogItem("chests", "Consum-Medkit"));
            bool updated = false;
            PlayFabInventoryCtrl.UpdateInventory(result => updated = true);
            Assert.True(LobbyStart.RunUntil(() => updated));
            // Saving with null arguments stores the default loadout a new player gets from the
            // match button, which puts CI-Heal into slot0.
            AutoEquipmentSetter.SaveEquipmentFullPart(null, null);
            // A test drags only after both the slot's default item and the grid's medkit exist.
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find(Slot0 + "/0000CI-Heal") != null && GameObject.Find(Medkit) != null));
        }

        private static bool Saved(string consumables)
        {
            // Matches a substring of the saved JSON: for example, Saved("[]") holds only when
            // consumableItems is an empty array, and a missing key gives false.
            return Me.Data.TryGetValue("Character-Armorer-equip", out string saved) && saved.Contains("\"consumableItems\":" + consumables);
        }

        [Fact]
        public void AConsumableOfTheInventoryDraggedOntoASlotTakesItAndIsKeptInTheLoadout()
        {
            Open();
            // Dropping onto the occupied slot's child puts the medkit where CI-Heal was.
            InputScript.Drag(Medkit, Slot0 + "/0000CI-Heal");
            Assert.NotNull(GameObject.Find(Slot0 + "/0000Consum-Medkit"));
            Assert.True(LobbyStart.RunUntil(() => Saved("[\"Consum-Medkit\"]")));

            // With the cached equipment cleared, Load reads ConsumableItems back from the saved
            // data, showing that the save round-trips.
            PlayFabEquipmentCtrl.CharactersEquipments.Clear();
            EquipmentManager.Load();
            Assert.True(LobbyStart.RunUntil(() => EquipmentManager.ConsumableItems.Length == 1));
            Assert.Equal("Consum-Medkit", EquipmentManager.ConsumableItems[0]);
        }

        [Fact]
        public void AConsumableDraggedOntoASlotStaysInItsGrid()
        {
            Open();
            InputScript.Drag(Medkit, Slot0 + "/0000CI-Heal");
            // The grid still shows the medkit after the medkit fills a slot.
            Assert.NotNull(GameObject.Find(Medkit));
        }

        [Fact]
        public void AGunDroppedOnAConsumableSlotIsRefusedAndATapOnASlotEmptiesIt()
        {
            Open();
            InputScript.Click("Canvas/MatchGamePanel/OnEquipmentToCommonSlots");
            // A gun from the equipment panel, dropped onto the slot, leaves CI-Heal in place.
            InputScript.Drag("Canvas/CharacterEquipmentPanel/equipmentListPanel/weaponsSelector/grid/0000Gun-Shotgun", Slot0 + "/0000CI-Heal");
            Assert.NotNull(GameObject.Find(Slot0 + "/0000CI-Heal"));

            // A tap on a filled slot removes its item and saves an empty array.
            InputScript.Click(Slot0 + "/0000CI-Heal");
            Assert.True(LobbyStart.RunUntil(() => Saved("[]")));
            Assert.Null(GameObject.Find(Slot0 + "/0000CI-Heal"));
        }

        [Fact]
        public void AConsumableMadeInTheWorkshopIsInTheGridOnceTheWorkshopClosesAndTakesAnEmptySlot()
        {
            EquipmentManager.OnLogOut();
            // The queue and the instant-production buttons make a medkit at once; it reaches the
            // grid only after the workshop closes, and is awaited for up to 70 steps.
            WorkshopTests.OpenResources();
            WorkshopTests.Queue();
            InputScript.Click(WorkshopTests.Slot + "OnInstantProdecuButtonClick");
            InputScript.Click("Canvas/WorkshopPanel/WorkshopSpeedUpProductionWindow/OnClickInstantProduceButton");
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find("Canvas/WorkshopPanel/WorkshopRewardsPanel/producedItemsPanel") != null));
            InputScript.Click("Canvas/WorkshopPanel/WorkshopRewardsPanel/OnButtonOkClick");
            InputScript.Click("Canvas/WorkshopPanel/CloseMainPanel");
            Assert.True(LobbyStart.RunUntil(() => GameObject.Find(Medkit) != null, 70));

            // slot1 is empty in the default loadout, so the medkit goes beside CI-Heal and the
            // save lists both in slot order.
            InputScript.Drag(Medkit, Panel + "DragAndDropArea/slot1");
            Assert.NotNull(GameObject.Find(Panel + "DragAndDropArea/slot1/0000Consum-Medkit"));
            Assert.True(LobbyStart.RunUntil(() => Saved("[\"CI-Heal\",\"Consum-Medkit\"]")));
        }

        [Fact]
        public void AConsumableDroppedOnAnEmptySlotTakesIt()
        {
            Open();
            // slot0 is emptied first, so the drop target is the slot itself rather than an item in
            // it.
            InputScript.Click(Slot0 + "/0000CI-Heal");
            Assert.True(LobbyStart.RunUntil(() => Saved("[]")));

            InputScript.Drag(Medkit, Slot0);
            Assert.NotNull(GameObject.Find(Slot0 + "/0000Consum-Medkit"));
            Assert.True(LobbyStart.RunUntil(() => Saved("[\"Consum-Medkit\"]")));
        }
    }
}
