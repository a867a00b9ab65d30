/*
 * Drives the character equipment screen by keeping the slot controller and EquipmentManager in
 * step. Each refill (on enable, on lobby entry, on changes to the character list, on a character
 * switch, on a redraw) fills the unique slots, then the common slots from EquipmentManager's
 * lists, and ends by writing the slot selection back through SaveEquipmentInternal. ClickBack
 * commits the slots, closes the list, shows a progress indicator that also blocks character
 * switching, and calls EquipmentManager.Save, restoring the lobby UI in its callback. A static
 * instance, set in Awake and cleared in OnDestroy, serves the static helpers; every event
 * subscribed in Awake is removed in OnDestroy.
 */
using System;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI
{
    public class CharacterEquipmentPanel : MonoBehaviour
    {
        public SelectEquipment equip;
        public EquipmentSlotsController equipmentSlots;

        public GameObject equipmentListPanel;
        public GameObject InProgressIndicator;
        public GameObject noWeaponWarning;
        public Text levelLabel;

        /// <summary>
        /// The most recently awakened panel. HideEquipmentPanel dereferences it without a check, so
        /// it needs a live panel.
        /// </summary>
        private static CharacterEquipmentPanel instance;

        private Coroutine fillSlotsCoroutine;

        private bool inited = false;

        /// <summary>
        /// Returns false when there is no instance, no list panel, or the list panel is inactive.
        /// </summary>
        public static bool IsEquipPanelEnabled()
        {
            return instance?.equipmentListPanel != null && instance.equipmentListPanel.activeSelf;
        }

        /// <summary>
        /// Holds equip.EquipmentMode across a disable and enable; OnEnable forces the mode off
        /// during the refill and then restores it.
        /// </summary>
        private bool SavedEquipMode;
        public static void HideEquipmentPanel()
        {
            instance.ClickBack();
        }

        /// <summary>
        /// Pushes or pops a fake window-stack entry and registers the panel state before toggling
        /// the list. Opening clears the in-progress state, which also re-allows character
        /// switching, enters equipment mode, hides the friends overlay, the warning and the hint,
        /// and clears the selected-weapon indicator.
        /// </summary>
        public void EnableEquipmentList(bool value)
        {
            if (value)
            {
                WindowManager.FakePushPanel(PanelType.EquipmentPanel);
            }
            else
            {
                WindowManager.FakePopPanel(PanelType.EquipmentPanel);
            }

            UIPanelsHandler.RegisterPanel(HandledPanel.Equipment, value);
            if (value)
            {
                SetInProgressState(false);
                equip.EquipmentMode = true;
                equipmentListPanel.gameObject.SetActive(true);
                FriendsOverlayPanel.Show = false;
                noWeaponWarning.SetActive(false);
                equip.PickYourWeaponsHintObject.SetActive(false);
                EquipmentSlotsController.SetActiveSelectedWeaponIndicator(null);
            }
            else
            {
                equipmentListPanel.gameObject.SetActive(false);
                equip.EquipmentMode = false;
            }
        }

        public void OnChangeCharacter(string newCharacter, CharacterState state)
        {
            // Selecting the current character again does nothing; a switch is also ignored while
            // the slots are not filled.
            if (newCharacter == EquipmentManager.SelectedCharacterId)
            {
                return;
            }
            if (!equipmentSlots.IsSlotsFilled())
            {
                return;
            }

            // The current slots must be stored under the old id before SelectedCharacterId
            // changes; swapping these steps would save them under the new character.
            EquipmentManager.SetNewEquipments(new Equipment(EquipmentManager.SelectedCharacterId,
                equipmentSlots.GetSelectedTowers(),
                equipmentSlots.GetSelectedAbilities(),
                equipmentSlots.GetSelectedWeapons(),
                equipmentSlots.GetSelectedReinforcement(),
                EquipmentManager.Talents, EquipmentManager.TalentsLevels, EquipmentManager.ConsumableItems, EquipmentManager.Clothes, EquipmentManager.CharacterPerks));

            EquipmentManager.SelectedCharacterId = newCharacter;

            // The first flag is false here, while SafelyUpdateEquipment passes true, so this
            // clears less than a full rebuild.
            equipmentSlots.ClearSlots(false, true, true, true);
            FillSlots();
        }

        /// <summary>
        /// The parameter hides the field of the same name, so the null check goes through
        /// this.equip. The equipment is stored under PlayFabEquipmentCtrl.SelectedCharacter, not
        /// under the passed record's own characterId.
        /// </summary>
        public void RedrawSlots(Equipment equip)
        {
            if(this.equip == null) return;
            EquipmentManager.SetNewEquipments(
                new Equipment(PlayFabEquipmentCtrl.SelectedCharacter,
                    equip.towers,
                    equip.abilities,
                    equip.guns,
                    equip.reinforcement,
                    equip.talents,
                    equip.talentsLevels,
                    equip.consumableItems,
                    equip.clothes,
                    equip.CharacterPerks
                    ));

            equipmentSlots.ClearSlots(false, true, true, true);
            FillSlots();
        }

        #region Equipment save

        /// <summary>
        /// Combines the slot choices with the talents, consumables, clothes and perks already held
        /// by EquipmentManager. Unlike ClickBack, it does not call EquipmentManager.Save.
        /// </summary>
        private void SaveEquipmentInternal()
        {
            EquipmentManager.SetNewEquipments(new Equipment(EquipmentManager.SelectedCharacterId,
                equipmentSlots.GetSelectedTowers(),
                equipmentSlots.GetSelectedAbilities(),
                equipmentSlots.GetSelectedWeapons(),
                equipmentSlots.GetSelectedReinforcement(),
                EquipmentManager.Talents, EquipmentManager.TalentsLevels, EquipmentManager.ConsumableItems, EquipmentManager.Clothes, EquipmentManager.CharacterPerks));

            EquipmentSlotsController.SetActiveSelectedWeaponIndicator(EquipmentManager.CurrentVisualGun);
            NewItemsCtrl.ClearNewItems();
            NewItemsCtrl.ClearNewUnlockedItems();
        }

        /// <summary>
        /// Talents, consumables, clothes and perks are carried over from EquipmentManager; only
        /// towers, abilities, weapons and reinforcement come from the slots.
        /// </summary>
        public void ClickBack()
        {
            EquipmentManager.SetNewEquipments(
                new Equipment(EquipmentManager.SelectedCharacterId,
                    equipmentSlots.GetSelectedTowers(),
                    equipmentSlots.GetSelectedAbilities(),
                    equipmentSlots.GetSelectedWeapons(),
                    equipmentSlots.GetSelectedReinforcement(),
                    EquipmentManager.Talents, EquipmentManager.TalentsLevels, EquipmentManager.ConsumableItems, EquipmentManager.Clothes, EquipmentManager.CharacterPerks
                ));
            EnableEquipmentList(false);

            // Stays in progress, and character switching stays blocked, until the Save callback
            // clears it.
            SetInProgressState(true);

            EquipmentManager.Save(result =>
            {
                if(UIPanelsHandler.InLobby)
                {
                    MatchGamePanel.MatchLayerActive = true;
                    MatchGamePanel.MatchButtonsActive = true;
                    FriendsOverlayPanel.Show = true;
                    WindowManager.GetWindow<MatchPanelChestsUIHandler>().ShowChestsButton(true);
                }
                SetInProgressState(false);
                UpdeLabelAndWarnings();
            });

            // These steps run right after Save starts and do not wait for its result.
            NewItemsCtrl.ClearNewItems();
            NewItemsCtrl.ClearNewUnlockedItems();

            equip.ResetScaleAnchors();
            UpdeLabelAndWarnings();
        }

        /// <summary>
        /// One flag drives both the indicator and CannotChangeCharacters, so switching is blocked
        /// exactly while the indicator is shown.
        /// </summary>
        private void SetInProgressState(bool value)
        {
            InProgressIndicator.SetActive(value);
            CharactersPanel.CannotChangeCharacters = value;
        }

        /// <summary>
        /// Saves and closes first, then opens the armory's calibrating layer for the weapon
        /// selected in the grid, or for null when the weapons selector is not an
        /// EquipmentSelectorGrid.
        /// </summary>
        public void OnClicToArmory()
        {
            ClickBack();
            WindowManager.PushPanel(PanelType.ArmoryPanel, true, OnCalibratingShowed);
        }

        private void OnCalibratingShowed(GameObject panel)
        {
            string weaponId = null;
            var ewg = equip.weaponsSelector as EquipmentSelectorGrid;
            if (ewg != null)
            {
                weaponId = ewg.SelectionCtrl.SelectedBtn.Id;
            }
            WindowManager.GetWindow<ArmoryPanel>().ShowCalibratingLayer(weaponId);
        }

        /// <summary>
        /// Same flow as OnClicToArmory, but opens the upgrade layer.
        /// </summary>
        public void OnClicToArmoryUpgrades()
        {
            ClickBack();
            WindowManager.PushPanel(PanelType.ArmoryPanel, true, OnUpgradesShowed);
        }

        private void OnUpgradesShowed(GameObject panel)
        {
            string weaponId = null;
            var ewg = equip.weaponsSelector as EquipmentSelectorGrid;
            if (ewg != null)
            {
                weaponId = ewg.SelectionCtrl.SelectedBtn.Id;
            }
            WindowManager.GetWindow<ArmoryPanel>().ShowUpgradeLayer(weaponId);
        }

        private void UpdeLabelAndWarnings()
        {

        }

        #endregion

        #region Slots Filling

        /// <summary>
        /// Full rebuild: it does nothing when no character is selected, otherwise it clears all
        /// slot groups, adds the selected character's slots and refills. Exceptions are logged and
        /// not rethrown, so a failure inside an event handler stops here.
        /// </summary>
        private void SafelyUpdateEquipment()
        {
            try
            {
                if(String.IsNullOrEmpty(EquipmentManager.SelectedCharacterId)) return;
                equipmentSlots.ClearSlots(true, true, true, true);
                equipmentSlots.AddToSlots(EquipmentManager.SelectedCharacterId);
                FillSlots();

            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + " // " + e);
            }
        }

        /// <summary>
        /// FillCommonSlots ends with SaveEquipmentInternal, so every refill writes the slots back.
        /// </summary>
        private void FillSlots()
        {
            equipmentSlots.FillUniqueSlots();
            FillCommonSlots();
        }

        /// <summary>
        /// Common slots are added in this order: abilities, gun classes, towers, reinforcement.
        /// </summary>
        private void FillCommonSlots()
        {
            equipmentSlots.AddToSlots(EquipmentManager.Abilities);
            equipmentSlots.AddToSlots(EquipmentManager.GunClasses);
            equipmentSlots.AddToSlots(EquipmentManager.Towers);
            equipmentSlots.AddToSlots(EquipmentManager.Reinforcement);
            SaveEquipmentInternal();
        }

        #endregion

        #region Default overrides

        /// <summary>
        /// Sets the static instance and subscribes to character, login and lobby events; OnDestroy
        /// undoes each subscription.
        /// </summary>
        private void Awake()
        {
            instance = this;
            SetInProgressState(false);
            PlayFabCharacterCtrl.onChangeAvailableCharacters += SafelyUpdateEquipment;
            CharactersPanel.OnCharacterChanged += OnChangeCharacter;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            MatchGamePanel.OnEnterLobby += OnEnterLobby;
        }

        private void OnEnterLobby()
        {
            equipmentSlots.ClearSlots(false, true, true, true);
            FillSlots();
        }

        private void OnLogOut()
        {
            // On logout, a running fill coroutine is stopped and forgotten, and the visual gun is
            // cleared.
            if(fillSlotsCoroutine != null)
            {
                CoroutinesHelper.StopCoroutine(fillSlotsCoroutine);
                fillSlotsCoroutine = null;
            }
            EquipmentManager.CurrentVisualGun = null;
        }

        private void OnDestroy()
        {
            PlayFabCharacterCtrl.onChangeAvailableCharacters -= SafelyUpdateEquipment;
            CharactersPanel.OnCharacterChanged -= OnChangeCharacter;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            MatchGamePanel.OnEnterLobby -= OnEnterLobby;
            if(instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Equipment mode is turned off only for the refill and then restored from SavedEquipMode.
        /// </summary>
        private void OnEnable()
        {
            equip.EquipmentMode = false;
            SafelyUpdateEquipment();
            UpdeLabelAndWarnings();
            equip.EquipmentMode = SavedEquipMode;
        }

        /// <summary>
        /// Records the mode for the next OnEnable and writes the current slots back.
        /// </summary>
        private void OnDisable()
        {
            SavedEquipMode = equip.EquipmentMode;
            SaveEquipmentInternal();
        }

        #endregion
    }
}
