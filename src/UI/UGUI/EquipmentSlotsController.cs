using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd.Inventory;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The loadout slots of the equipment panel: the character slot, the character's unique slots
    /// (filled by the game, never by the player), the ability slots and the common slots (weapons,
    /// towers, reinforcements). An item goes to the group of its type; forbidden slots (unique, or
    /// premium without premium) take nothing from the player.
    /// </summary>
    public class EquipmentSlotsController : MonoBehaviour
    {
        public static EquipmentSlotsController instance;

        public CharacterEquipmentPanel characterEquipmentPanel;

        public List<EquipmentSlot> characterSlots = new List<EquipmentSlot>();
        public List<EquipmentSlot> uniqueSlots = new List<EquipmentSlot>();
        public List<EquipmentSlot> abilitySlots = new List<EquipmentSlot>();
        public List<EquipmentSlot> commonSlots = new List<EquipmentSlot>();

        public static void ClearNotUniqueAbilities()
        {
            instance?.ClearGroup(instance.abilitySlots, slot => true);
        }

        /// <summary>
        /// clearAllCommon clears weapons too; otherwise only towers and reinforcements go.
        /// </summary>
        public static void ClearNotUniqueCommon(bool clearAllCommon)
        {
            instance?.ClearGroup(instance.commonSlots, slot => clearAllCommon || TypeOf(slot.Button.Id) != GameplayItemType.Weapon);
        }

        public static void SetActiveSelectedWeaponIndicator(string gunId)
        {
            if (instance == null)
            {
                return;
            }
            foreach (var slot in instance.uniqueSlots.Concat(instance.commonSlots))
            {
                slot.SetActiveWeaponIndicator(gunId != null && slot.Button?.Id == gunId);
            }
        }

        /// <summary>
        /// Puts the item in the slot that holds targetButtonId, or with none such in the first free
        /// slot of its group. With moveIfPresent an item already in the group leaves its old slot.
        /// </summary>
        public void AddToSlot(string itemId, bool moveIfPresent, string targetButtonId)
        {
            var group = GroupOf(itemId);
            if (group == null)
            {
                return;
            }
            var target = group.FirstOrDefault(slot => !slot.IsSlotForbidden && slot.Filled && slot.Button.Id == targetButtonId)
                         ?? group.FirstOrDefault(slot => !slot.IsSlotForbidden && !slot.Filled);
            if (target == null)
            {
                return;
            }
            var current = group.FirstOrDefault(slot => slot.Filled && slot.Button.Id == itemId);
            if (current != null)
            {
                if (!moveIfPresent || current == target || current.UniqueSlot)
                {
                    return;
                }
                current.Clear();
            }
            target.AssignSlot(itemId);
            target.DrawElement();
        }

        public void AddToSlots(string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
            {
                return;
            }
            if (TypeOf(itemId) == GameplayItemType.Character)
            {
                characterSlots.FirstOrDefault(slot => !slot.Filled)?.AssignSlot(itemId);
                return;
            }
            AddToSlot(itemId, false, null);
        }

        public void AddToSlots(IEnumerable<string> itemIds)
        {
            if (itemIds == null)
            {
                return;
            }
            foreach (var itemId in itemIds)
            {
                AddToSlots(itemId);
            }
        }

        /// <summary>
        /// Fills the unique slots with the selected character's unique gun.
        /// </summary>
        public void FillUniqueSlots()
        {
            var uniqueGun = UniqueItemsManager.GetUniqueGunForCharacter(EquipmentManager.SelectedCharacterId);
            foreach (var slot in uniqueSlots)
            {
                if (string.IsNullOrEmpty(uniqueGun.ItemId))
                {
                    slot.Clear();
                }
                else
                {
                    slot.AssignSlot(uniqueGun.ItemId);
                }
                slot.DrawElement();
            }
        }

        public void ClearSlots(bool clearUnique, bool clearAbilities, bool clearCommon, bool clearCharacter)
        {
            if (clearUnique)
            {
                uniqueSlots.ForEach(slot => slot.Clear());
            }
            if (clearAbilities)
            {
                abilitySlots.ForEach(slot => slot.Clear());
            }
            if (clearCommon)
            {
                commonSlots.ForEach(slot => slot.Clear());
            }
            if (clearCharacter)
            {
                characterSlots.ForEach(slot => slot.Clear());
            }
        }

        /// <summary>
        /// Every slot the player may fill is filled.
        /// </summary>
        public bool IsSlotsFilled()
        {
            return abilitySlots.Concat(commonSlots).All(slot => slot.IsSlotForbidden || slot.Filled);
        }

        public string[] GetSelectedAbilities()
        {
            return IdsOfType(abilitySlots, GameplayItemType.Ability);
        }

        public string[] GetSelectedTowers()
        {
            return IdsOfType(commonSlots, GameplayItemType.Tower);
        }

        public string[] GetSelectedReinforcement()
        {
            return IdsOfType(commonSlots, GameplayItemType.Reinforcement);
        }

        /// <summary>
        /// The player's guns (their instance ids) in the slots: the unique weapons first, then those
        /// chosen in the common slots.
        /// </summary>
        public string[] GetSelectedWeapons()
        {
            return IdsOfType(uniqueSlots.Concat(commonSlots), GameplayItemType.Weapon).Select(PlayFabInventoryGuns.GetGunInstanceId).ToArray();
        }

        /// <summary>
        /// Weapons the player chose, the unique ones not counted.
        /// </summary>
        public int GeneralWeaponsCount()
        {
            return IdsOfType(commonSlots, GameplayItemType.Weapon).Length;
        }

        public void SetCrossesActive(bool abilities, bool common)
        {
            abilitySlots.SetActiveCross(abilities);
            commonSlots.SetActiveCross(common);
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void ClearGroup(IEnumerable<EquipmentSlot> group, System.Func<EquipmentSlot, bool> filter)
        {
            foreach (var slot in group)
            {
                if (slot.Filled && !slot.UniqueSlot && filter(slot))
                {
                    slot.Clear();
                }
            }
        }

        private List<EquipmentSlot> GroupOf(string itemId)
        {
            if (UniqueItemsManager.IsUniqueItem(itemId))
            {
                return uniqueSlots;
            }
            var type = TypeOf(itemId);
            if (type.IsAbility())
            {
                return abilitySlots;
            }
            return type.IsCommon() ? commonSlots : null;
        }

        private static GameplayItemType TypeOf(string itemId)
        {
            return UIFactory.Buttons.UnlockableItemsContainer.GetGameplayItemType(itemId);
        }

        private static string[] IdsOfType(IEnumerable<EquipmentSlot> slots, GameplayItemType type)
        {
            return slots.Where(slot => slot.Filled && TypeOf(slot.Button.Id) == type).Select(slot => slot.Button.Id).ToArray();
        }
    }
}
