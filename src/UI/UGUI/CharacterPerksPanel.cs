/*
 * Keeps the character perk slots and the perk selector grid in step with
 * EquipmentManager.CharacterPerks. Slots are loaded from the equipped perks, changed when an item
 * is assigned or a slot is clicked, and written back as a new Equipment when the window is hidden.
 * One live instance is stored in a static field, so the static entry points reach it and do
 * nothing, or return null, when no panel exists. Equipment, character and lobby events trigger a
 * refill, and each refill raises CharacterPerksPanelActivator.OnNeedUpdateSlots so that panel's
 * slots follow. The set-perks tutorial step is driven by how many slots are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UI.Buttons;
using UnityEngine;
using UnityEngine.UI;
using UnityHelpers;

namespace UI.UGUI
{
    public class CharacterPerksPanel : MonoBehaviour, EquipmentSlot.IEquipmentSlotObserver, IButtonDropZoneTarget
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still points at this instance, so
        /// destroying an older panel cannot null out a newer one.
        /// </summary>
        private static CharacterPerksPanel This;
        public static EquipmentSelector Selector => This ? This.selector : null;

        public static void ShowWindow(int index = 0)
        {
            if (This)
            {
                This.ShowWindowImpl(index);
            }
        }

        /// <summary>
        /// The slot is found by the old button's Id, not by reference, so any button with the same
        /// item id matches the first slot holding it.
        /// </summary>
        public static void AssignSlot(IUIButton newButton, IUIButton oldButton)
        {
            if (This == null)
            {
                return;
            }
            // If no slot holds oldButton's id, FindIndex returns -1 and nothing is assigned.
            int index = This.slots.FindIndex(slot => slot.Button?.Id == oldButton.Id);
            if (index < 0)
            {
                return;
            }
            This.AssignButton(index, newButton);
        }

        public Action<EquipmentSlot> OnClickSlot { get; set; }

        [SerializeField]
        private EquipmentSelector selector;

        [SerializeField]
        private List<EquipmentSlot> slots = new List<EquipmentSlot>();

        [SerializeField]
        private List<GameObject> slotSelections = new List<GameObject>();

        /// <summary>
        /// Visibility is the active state of the selector's GameObject. Showing pushes a window
        /// entry only when this panel is not already on top, so repeated calls such as the one from
        /// OnUpdateCharacter add no duplicate entries.
        /// </summary>
        private bool IsShowed
        {
            get { return selector.gameObject.activeSelf; }
            set
            {
                if (value)
                {
                    if (WindowManager.GetLastPanelType() != PanelType.CharacterPerksPanel)
                    {
                        WindowManager.FakePushPanel(PanelType.CharacterPerksPanel);
                    }
                }
                selector.gameObject.SetActive(value);
            }
        }

        private EquipmentSlot lastSlot;
        private static bool isAbleShow;
        private float lastClickSlotTime;

        public void ShowWindow_1()
        {
            ShowWindowImpl();
        }
        public void ShowWindow_2()
        {
            ShowWindowImpl(1);
        }
        public void HideWindow()
        {
            // Hides first, then saves the slots, finishes the tutorial if it reached its closing
            // step, and finally pops the window entry pushed in IsShowed.
            IsShowed = false;
            SaveEquip();
            TryFinishTutorial();
            WindowManager.FakePopPanel(PanelType.CharacterPerksPanel);
        }
        public void Refresh() => FillSlotsFromEquipment();

        #region ProtectedMethods
        /// <summary>
        /// The grid is built once from catalog items of class "GunPerk". Later calls return at once
        /// because IsFilled stays true.
        /// </summary>
        private void TryFill()
        {
            if (selector.IsFilled)
            {
                return;
            }
            var items = PlayFabCatalogsCtrl.GetCatalogItemsByClass("GunPerk");
            selector.FillGrid(items.ToItemIdList());
        }

        private void FillSlotsFromEquipment()
        {
            TryFill();

            // Slot i takes CharacterPerks[i], and slots past the end of that array are cleared.
            // Example: two slots and one equipped perk fills slot 0 and clears slot 1.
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

            // TryFill has already run by this point, so the activator's IsFilled check passes when
            // it reacts to this event.
            UpdateCrosses();
            UpdateTutorial(false);
            CharacterPerksPanelActivator.OnNeedUpdateSlots?.Invoke();
        }

        /// <summary>
        /// index selects which slot's item becomes the grid selection, and it must be a valid slot
        /// index. An empty slot selects the grid's first element, or null on an empty grid.
        /// Selection is only set when the selector is an EquipmentSelectorGrid.
        /// </summary>
        protected void ShowWindowImpl(int index = 0)
        {
            IsShowed = true;
            Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.StopAllTutorials();
            UpdateTutorial(true);
            if (selector is EquipmentSelectorGrid grid)
            {
                if (slots[index].Button != null)
                {
                    grid.SetNewSelection(slots[index].Button.Id);
                }
                else
                {
                    grid.SetNewSelection(grid.FirstElement?.Id);
                }
            }
        }

        /// <summary>
        /// Does nothing while hidden or when the set-perks tutorial has no current step. With two
        /// or more slots, two filled slots raise ClosePerkWindow, one raises SetSecondPerk and none
        /// raises SetPerk. ClosePerkWindow is not raised again when already current unless force is
        /// set. With one slot the threshold is Mathf.Min(2, 1) = 1, so a single filled slot already
        /// moves to ClosePerkWindow.
        /// </summary>
        private void UpdateTutorial(bool force)
        {
            if (!IsShowed)
            {
                return;
            }
            var currentTutorialStep = Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.GetTutorialByType(Tutorial.DynamicTutorial.DynamicTutorialType.SetPerksTutorial)?.StateInfo?.currentStepId;
            if (string.IsNullOrEmpty(currentTutorialStep))
            {
                return;
            }
            var filledSlots = slots.CountOfFilled();
            if (filledSlots >= Mathf.Min(2, slots.Count))
            {
                if (currentTutorialStep != Tutorial.DynamicTutorial.DynamicTutorialStepType.ClosePerkWindow.ToString() || force)
                {
                    Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.SetPerksTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.ClosePerkWindow, false);
                }
            }
            else if (filledSlots == 0)
            {
                Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.SetPerksTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.SetPerk, false);
            }
            else if (filledSlots >= 1)
            {
                Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.SetPerksTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.SetSecondPerk, false);
            }
        }

        /// <summary>
        /// Runs on hide, and ends the tutorial only when it is waiting on ClosePerkWindow.
        /// </summary>
        private void TryFinishTutorial()
        {
            var currentTutorialStep = Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.GetTutorialByType(Tutorial.DynamicTutorial.DynamicTutorialType.SetPerksTutorial)?.StateInfo?.currentStepId;
            if (currentTutorialStep == Tutorial.DynamicTutorial.DynamicTutorialStepType.ClosePerkWindow.ToString())
            {
                Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.FinishTutorial(Tutorial.DynamicTutorial.DynamicTutorialType.SetPerksTutorial, false);
            }
        }

        private void OnClickSlotImpl(EquipmentSlot slot)
        {
            slot?.Clear();
            UpdateCrosses();
        }

        private void SaveEquip()
        {
            // Every other equipment category is copied from EquipmentManager as it stands; only
            // the perk list is replaced by the current slots.
            EquipmentManager.SetNewEquipments(new Equipment(
                    EquipmentManager.SelectedCharacterId,
                    EquipmentManager.Towers,
                    EquipmentManager.Abilities,
                    EquipmentManager.Guns,
                    EquipmentManager.Reinforcement,
                    EquipmentManager.Talents,
                    EquipmentManager.TalentsLevels,
                    EquipmentManager.ConsumableItems,
                    EquipmentManager.Clothes,
                    GetSelectedItems()
                    ));
            EquipmentManager.Save(null);
        }

        /// <summary>
        /// Empty slots are skipped, so the array is packed. Example: slot 0 empty and slot 1
        /// holding "A" gives ["A"], which the next refill puts into slot 0.
        /// </summary>
        protected string[] GetSelectedItems()
        {
            var characterPerks = new List<string>();
            foreach (var item in slots)
            {
                if (item.Filled)
                {
                    characterPerks.Add(item.Button.Id);
                }
            }
            return characterPerks.ToArray();
        }

        /// <summary>
        /// Keeps one item from sitting in both slots by swapping. The other slot is 1 for slot 0
        /// and 0 for any other index. Example: slots hold A and B; assigning B to slot 0 moves A
        /// into slot 1, then B into slot 0.
        /// </summary>
        public void AssignButton(int slotId, IUIButton assignButton)
        {
            int anotherSlotId = slotId == 0 ? 1 : 0;
            var anotherSlotButton = slots[anotherSlotId].Button?.Id;
            if (assignButton.Id == anotherSlotButton)
            {
                slots[anotherSlotId].AssignSlot(slots[slotId].Button.Id);
            }
            slots[slotId].AssignSlot(assignButton.Id);
            UpdateCrosses();
            UpdateTutorial(false);
        }
        #endregion ProtectedMethods

        private void InitSlots()
        {
            // Registers this panel as observer of each slot and starts with every selection marker
            // hidden.
            foreach (var slot in slots)
            {
                slot.Observer = this;
            }
            foreach (var obj in slotSelections)
            {
                obj.SetActive(false);
            }
        }

        private void OnNewSelection(IUIButton button)
        {
            if(isAbleShow)
            {
                var curTime = Time.time;
            }
            isAbleShow = true;
        }

        private void OnUpdateEquipment()
        {
            FillSlotsFromEquipment();
        }

        /// <summary>
        /// After the refill, the panel runs the show logic again when it is the top window, so the
        /// selection follows the new character's slot 0.
        /// </summary>
        private void OnUpdateCharacter()
        {
            FillSlotsFromEquipment();
            
            if (WindowManager.GetLastPanelType() == PanelType.CharacterPerksPanel)
            {
                this.ShowWindowImpl();
            }
        }

        private void UpdateCrosses()
        {
            // Crosses are switched on for all slots whatever their contents.
            slots.SetActiveCross(true);
        }

        [UsedImplicitly]
        protected void Awake()
        {
            // The instance is stored before subscribing, so static calls work as soon as Awake has
            // run. OnDestroy removes each handler added here.
            This = this;
            InitSlots();
            OnClickSlot = OnClickSlotImpl;
            selector.OnNewSelection += OnNewSelection;
            PlayFabEquipmentCtrl.onUpdateEquipment += OnUpdateEquipment;
            PlayFabEquipmentCtrl.OnUpdateCharacter += OnUpdateCharacter;
            MatchGamePanel.OnEnterLobby += OnUpdateEquipment;
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            if (This == this)
            {
                This = null;
            }
            selector.OnNewSelection -= OnNewSelection;
            PlayFabEquipmentCtrl.onUpdateEquipment -= OnUpdateEquipment;
            PlayFabEquipmentCtrl.OnUpdateCharacter -= OnUpdateCharacter;
            MatchGamePanel.OnEnterLobby -= OnUpdateEquipment;
        }
    }
}
