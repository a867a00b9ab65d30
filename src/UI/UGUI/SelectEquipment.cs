using System;
using System.Linq;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// The equipment list beside the slots: the abilities selector and the common (weapons,
    /// towers, reinforcements) selector in one scroll view. In equipment mode the list is used to
    /// fill the slots; each time it turns on, the selectors show the game's items: the abilities, and
    /// the player's guns with the towers and reinforcements. An accepted item goes to its slots.
    /// </summary>
    public class SelectEquipment : MonoBehaviour
    {
        public static SelectEquipment instance;

        [SerializeField] private ScrollRect scroll;
        [SerializeField] private float abilitiesScrollPosition = 0f;
        [SerializeField] private float commonScrollPosition = 1f;
        [SerializeField] private GameObject[] equipmentModeObjects = new GameObject[0];
        [SerializeField] private GameObject pickYourWeaponsHintObject;

        public EquipmentSelector abilitiesSelector;
        public EquipmentSelector weaponsSelector;

        private bool equipmentMode;

        public GameObject PickYourWeaponsHintObject => pickYourWeaponsHintObject;

        public bool EquipmentMode
        {
            get { return equipmentMode; }
            set
            {
                equipmentMode = value;
                if (value)
                {
                    Fill(abilitiesSelector, type => type.IsAbility());
                    Fill(weaponsSelector, type => type.IsCommon());
                }
                foreach (var modeObject in equipmentModeObjects)
                {
                    if (modeObject != null)
                    {
                        modeObject.SetActive(value);
                    }
                }
            }
        }

        public void ScrollToAbility()
        {
            ScrollTo(abilitiesScrollPosition);
        }

        public void ScrollToCommon()
        {
            ScrollTo(commonScrollPosition);
        }

        public void ScrollToCommonWithWeaponHints()
        {
            ScrollToCommon();
            if (pickYourWeaponsHintObject != null)
            {
                pickYourWeaponsHintObject.SetActive(true);
            }
        }

        /// <summary>
        /// Puts the list's content back to its normal scale and anchors after an animation has
        /// changed them.
        /// </summary>
        public void ResetScaleAnchors()
        {
            if (scroll != null && scroll.content != null)
            {
                scroll.content.localScale = Vector3.one;
                scroll.content.gameObject.SetStretchAnchors();
            }
        }

        /// <summary>
        /// Shows the immediate-upgrade price on the selector of the kind of item last upgraded.
        /// </summary>
        public void UpdateCurrentUpgradeNowPrice(string newValue, bool available)
        {
            var selector = EquipmentAnimator.LastItemType == GameplayItemType.Ability ? abilitiesSelector : weaponsSelector;
            if (selector != null)
            {
                selector.UpdateUpgradeNowPrice(newValue, available);
            }
        }

        private void ScrollTo(float position)
        {
            if (scroll != null)
            {
                scroll.horizontalNormalizedPosition = position;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        private static void Fill(EquipmentSelector selector, Func<GameplayItemType, bool> types)
        {
            selector.FillGrid(UnlockableItemsManager.GameplayItems.GetAllGameplayItemWithType(GameplayItemType.Any).Values
                .Where(item => types(item.itemType) && (!item.itemType.IsWeapon() || PlayFabInventoryGuns.ContainsPrototype(item.itemId)))
                .Select(item => item.itemId).ToList());
            selector.OnAcceptSelection = button => EquipmentSlotsController.instance.AddToSlots(button.Id);
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
