using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UI.Buttons;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The consumable slots of the selected hero's loadout, beside the player's consumables. An item
    /// dropped on a slot takes it (an item already in another slot swaps places), one dropped in the
    /// drag area off the slots' buttons (on an empty slot) takes the first empty slot, a tap on a slot
    /// empties it, and every change is saved with the loadout.
    /// </summary>
    public class ConsumableItemsPanel : MonoBehaviour, EquipmentSlot.IEquipmentSlotObserver
    {
        /// <summary>The most recently awakened panel; AssignSlot acts on it.</summary>
        private static ConsumableItemsPanel This;

        public static void AssignSlot(IUIButton newButton, IUIButton oldButton)
        {
            if (This == null)
                return;
            var index = This.slots.FindIndex(slot => slot.Button != null && slot.Button.Id == oldButton.Id);
            // With no slot of that id, the first empty one, as the common slots are filled.
            index = index < 0 ? This.slots.FindIndex(slot => !slot.Filled) : index;
            if (index < 0)
                return;
            This.AssignButton(index, newButton);
        }

        public Action<EquipmentSlot> OnClickSlot { get; set; }

        [SerializeField]
        private List<EquipmentSlot> slots = new List<EquipmentSlot>();

        /// <summary>The player's consumables, whose buttons are dragged onto the slots.</summary>
        [SerializeField]
        private EquipmentSelector selector;

        public void Refresh()
        {
            selector.FillGrid(PlayFabInventoryConsumableItems.Items.Select(item => item.ItemId));
            for (var i = 0; i < slots.Count; i++)
            {
                if (EquipmentManager.ConsumableItems.Length <= i)
                    slots[i].Clear();
                else
                    slots[i].AssignSlot(EquipmentManager.ConsumableItems[i]);
            }
            slots.SetActiveCross(true);
        }

        private void AssignButton(int slotIndex, IUIButton button)
        {
            var otherIndex = slots.FindIndex(slot => slot.Button != null && slot.Button.Id == button.Id);
            if (otherIndex >= 0 && otherIndex != slotIndex)
            {
                if (slots[slotIndex].Filled)
                    slots[otherIndex].AssignSlot(slots[slotIndex].Button.Id);
                else
                    slots[otherIndex].Clear();
            }
            slots[slotIndex].AssignSlot(button.Id);
            SaveEquip();
        }

        /// <summary>A consumable dropped in the area stays in the slot that holds it, else takes the first empty one.</summary>
        private static void OnDropped(GameObject dragged)
        {
            var button = dragged != null ? dragged.GetComponent<IUIButton>() : null;
            if (button != null && button.Type.IsConsumable())
                AssignSlot(button, button);
        }

        private void OnClickSlotImpl(EquipmentSlot slot)
        {
            if (slot == null || !slot.Filled)
                return;
            slot.Clear();
            SaveEquip();
        }

        /// <summary>Empty slots are skipped, so later items move down: [empty, B] saves as [B].</summary>
        private string[] GetSelectedItems()
        {
            var items = new List<string>();
            foreach (var slot in slots)
            {
                if (slot.Filled)
                    items.Add(slot.Button.Id);
            }
            return items.ToArray();
        }

        private void SaveEquip()
        {
            slots.SetActiveCross(true);
            EquipmentManager.SetNewEquipments(new Equipment(
                EquipmentManager.SelectedCharacterId,
                EquipmentManager.Towers,
                EquipmentManager.Abilities,
                EquipmentManager.Guns,
                EquipmentManager.Reinforcement,
                EquipmentManager.Talents,
                EquipmentManager.TalentsLevels,
                GetSelectedItems(),
                EquipmentManager.Clothes,
                EquipmentManager.CharacterPerks));
            EquipmentManager.Save(null);
        }

        [UsedImplicitly]
        private void Awake()
        {
            This = this;
            foreach (var slot in slots)
                slot.Observer = this;
            OnClickSlot = OnClickSlotImpl;
            selector.GetComponentInParent<DragAndDropArea>().OnDropped += OnDropped;
            PlayFabEquipmentCtrl.onUpdateEquipment += Refresh;
            PlayFabEquipmentCtrl.OnUpdateCharacter += Refresh;
            PlayFabInventoryCtrl.onUpdateInventory += Refresh;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (This == this)
                This = null;
            PlayFabEquipmentCtrl.onUpdateEquipment -= Refresh;
            PlayFabEquipmentCtrl.OnUpdateCharacter -= Refresh;
            PlayFabInventoryCtrl.onUpdateInventory -= Refresh;
        }
    }
}
