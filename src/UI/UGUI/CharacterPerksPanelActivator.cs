/*
 * Shows a compact copy of the character perk slots outside the perk window. Clicking one of them
 * opens CharacterPerksPanel with that slot selected, unless a tutorial is in progress. Slots
 * reload from EquipmentManager.CharacterPerks on equipment, character and lobby events and
 * whenever the panel raises OnNeedUpdateSlots. Each reload waits until the panel's selector grid
 * has been filled. After a reload, warning markers flag empty or unowned slots while some owned
 * gun upgrade is left out of every slot.
 */
using System;
using System.Collections.Generic;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UI.Buttons;
using UnityEngine;
using Tutorial;
using System.Linq;

namespace UI.UGUI
{
    public class CharacterPerksPanelActivator : MonoBehaviour, EquipmentSlot.IEquipmentSlotObserver
    {
        [SerializeField]
        private List<EquipmentSlot> slots = new List<EquipmentSlot>();
        [SerializeField]
        private List<GameObject> slotWarnings = new List<GameObject>();
        
        /// <summary>
        /// Static and shared, so every activator instance subscribes its own refill in Awake, and
        /// CharacterPerksPanel raises it after each of its refills.
        /// </summary>
        public static Action OnNeedUpdateSlots;

        public Action<EquipmentSlot> OnClickSlot { get; set; }

        /// <summary>
        /// Returns early while there is no perk panel or its grid is unfilled. Otherwise it uses
        /// the same index mapping as the panel: perk i goes to slot i, and any further slots are
        /// cleared.
        /// </summary>
        private void TryFillSlotsFromEquipment()
        {
            if (CharacterPerksPanel.Selector == null || !CharacterPerksPanel.Selector.IsFilled)
            {
                return;
            }

            for (int i = 0; i < slots.Count; i++)
            {
                if (EquipmentManager.CharacterPerks.Length <= i)
                {
                    slots[i].Clear();
                    continue;
                }
                var itemId = EquipmentManager.CharacterPerks[i];
                slots[i].AssignSlot(itemId);
            }
            UpdateWarnings();
        }

        /// <summary>
        /// Both entry points are blocked while a tutorial is in progress.
        /// </summary>
        public void ShowWindow_1()
        {
            if (TutorialManager.IsTutorialInProgress())
            {
                return;
            }
            ShowWindow();
        }
        public void ShowWindow_2()
        {
            if (TutorialManager.IsTutorialInProgress())
            {
                return;
            }
            ShowWindow(1);
        }

        protected void ShowWindow(int index = 0)
        {
            CharacterPerksPanel.ShowWindow(index);
        }

        private void UpdateEquipment()
        {
            TryFillSlotsFromEquipment();
        }

        #region ProtectedMethods

        private void InitSlots()
        {
            foreach (var slot in slots)
            {
                slot.Observer = this;
            }
            OnClickSlot = OnClickSlotImpl;
        }



        /// <summary>
        /// Clicks on slots outside this list are ignored. The slot's index is forwarded so the
        /// panel selects that slot's item.
        /// </summary>
        private void OnClickSlotImpl(EquipmentSlot slot)
        {
            if (slots.Contains(slot))
            {
                ShowWindow(slots.IndexOf(slot));
            }
        }

        /// <summary>
        /// A slot is flagged when it is empty or its item is missing from the inventory, and at
        /// least one owned upgrade is in no slot. Example: slot 0 holds an owned perk, slot 1 is
        /// empty, and one upgrade is unslotted, so only slot 1 is flagged. Slots without a matching
        /// warning object get none.
        /// </summary>
        private void UpdateWarnings()
        {
            bool has = HasItemNotInSlots();
            for (int i = 0; i < slots.Count; i++)
            {
                bool active = false;
                var itemId = slots[i].Button?.Id;

                if (string.IsNullOrEmpty(itemId) || PlayFabInventoryCtrl.GetItemById(itemId) == null)
                {
                    if (has)
                    {
                        active = true;
                    }
                }
                if (slotWarnings.Count > i)
                {
                    slotWarnings[i].SetActive(active);
                }
            }
        }

        /// <summary>
        /// Returns true at the first non-null gun upgrade whose ItemId matches no filled slot, and
        /// false when there are no upgrades or all are slotted.
        /// </summary>
        private bool HasItemNotInSlots()
        {
            foreach (var itemInstance in PlayFabInventoryGunUpgrades.GunUpgrades)
            {
                if (itemInstance == null)
                {
                    continue;
                }
                bool inSlot = false;
                foreach (var slot in slots)
                {
                    if (slot.Filled && itemInstance.ItemId == slot.Button.Id)
                    {
                        inSlot = true;
                    }
                }
                if (!inSlot)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion ProtectedMethods

        private void Awake()
        {
            InitSlots();

            PlayFabEquipmentCtrl.onUpdateEquipment += UpdateEquipment;
            PlayFabEquipmentCtrl.OnUpdateCharacter += UpdateEquipment;
            MatchGamePanel.OnEnterLobby += UpdateEquipment;

            OnNeedUpdateSlots += TryFillSlotsFromEquipment;

            // This first fill does nothing if the panel's grid is not ready yet; OnNeedUpdateSlots
            // fills the slots later.
            TryFillSlotsFromEquipment();
        }

        private void OnDestroy()
        {
            PlayFabEquipmentCtrl.onUpdateEquipment -= UpdateEquipment;
            PlayFabEquipmentCtrl.OnUpdateCharacter -= UpdateEquipment;
            MatchGamePanel.OnEnterLobby -= UpdateEquipment;

            OnNeedUpdateSlots -= TryFillSlotsFromEquipment;
        }
    }
}
