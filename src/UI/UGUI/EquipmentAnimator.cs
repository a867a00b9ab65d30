/*
 * Switches an equipment screen between slot categories by driving an Animator with one bool per
 * category and keeping the matching UI state in step. ScrollToAbility and ScrollToCommon record
 * the last item type and raise a dynamic tutorial step. Only when the category actually changes
 * and the screen is in equipment mode do they swap which PanelHider is shown and start the
 * animation. AnimateToSelectedCategory clears every category bool before setting the selected one.
 * UpdateCrosses then sets which category button accepts raycasts and which slot crosses
 * EquipmentSlotsController shows. SelectedCategory is the state all of these read and write.
 */
namespace UI.UGUI
{
    using UI.Buttons;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Tutorial.DynamicTutorial;

    public class EquipmentAnimator : MonoBehaviour
    {
        [SerializeField]
        private GameObject abilitiesPanel;

        /// <summary>
        /// These five strings are both the Animator bool parameter names and the values
        /// SelectedCategory takes, so renaming one means the Animator controller's parameter must
        /// match.
        /// </summary>
        public const string SLOTS_HIDE = "hide";

        public const string SLOTS_ABILITIES = "abilities";

        public const string SLOTS_COMMON = "common";

        public const string SLOTS_CHARACTERS = "characters";

        public const string SLOTS_MAP = "maps";

        [SerializeField]
        private GameObject commonPanel;

        [SerializeField]
        private GameObject contentAbilitiesPanel;

        [SerializeField]
        private GameObject contentCommonPanel;

        [SerializeField]
        private Animator pickedSlotsAnimator;

        [SerializeField]
        private Graphic abilitiesButton;

        [SerializeField]
        private Graphic commonButton;

        public string SelectedCategory { get; private set; }

        private EquipmentSlotsController equipmentSlotsController;


        /// <summary>
        /// Looked up on every read from the child SelectEquipment, so it always reflects that
        /// component's current mode.
        /// </summary>
        private bool equipmentMode
        {
            get
            {
                var selectEquipment = GetComponentInChildren<SelectEquipment>();
                return selectEquipment.EquipmentMode;
            }
        }

        private void Awake()
        {
            // Cached once here and used by UpdateCrosses, so the controller must already be a
            // child of this object when Awake runs.
            equipmentSlotsController = GetComponentInChildren<EquipmentSlotsController>();
        }

        /// <summary>
        /// Static, so it holds the type from the most recent scroll call across all instances:
        /// Ability or Weapon.
        /// </summary>
        public static GameplayItemType LastItemType { get; private set; }

        public bool ScrollToAbility()
        {
            // The tutorial step and the content panel activation run before the early return, so
            // they happen even when the call returns false.
            LastItemType = GameplayItemType.Ability;
            DynamicTutorialsController.Instance.StopAllTutorials();
            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeSkillTutorial, DynamicTutorialStepType.PressUpgradeOnAbilities);
            contentAbilitiesPanel.gameObject.SetActive(true);
            // Returns false when abilities is already selected (no re-animation) or equipment mode
            // is off; true means the category changed and the animation was triggered.
            if (SelectedCategory == SLOTS_ABILITIES || !equipmentMode)
            {
                return false;
            }
            SelectedCategory = SLOTS_ABILITIES;
            abilitiesPanel.GetComponent<PanelHider>().Show(true);
            commonPanel.GetComponent<PanelHider>().Show(false);
            AnimateToSelectedCategory();
            return true;
        }

        public bool ScrollToCommon()
        {
            LastItemType = GameplayItemType.Weapon;
            DynamicTutorialsController.Instance.StopAllTutorials();
            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.UpgradeWeaponTutorial, DynamicTutorialStepType.PressUpgradeOnWeapons);
            contentCommonPanel.gameObject.SetActive(true);
            // Same rule as ScrollToAbility, mirrored for the common (weapon) category.
            if (SelectedCategory == SLOTS_COMMON || !equipmentMode)
            {
                return false;
            }
            SelectedCategory = SLOTS_COMMON;
            abilitiesPanel.GetComponent<PanelHider>().Show(false);
            commonPanel.GetComponent<PanelHider>().Show(true);
            AnimateToSelectedCategory();
            return true;
        }

        public void ResetScaleAnchors()
        {
            // "hide" falls into UpdateCrosses' first case, so both category buttons take raycasts
            // again and every cross is hidden.
            SelectedCategory = SLOTS_HIDE;
            AnimateToSelectedCategory();
        }

        /// <summary>
        /// All five bools are cleared first so exactly one state is true, including a "hide" bool
        /// set by ResetScaleAnchors.
        /// </summary>
        private void AnimateToSelectedCategory()
        {
            pickedSlotsAnimator.SetBool(SLOTS_HIDE, false);
            pickedSlotsAnimator.SetBool(SLOTS_ABILITIES, false);
            pickedSlotsAnimator.SetBool(SLOTS_COMMON, false);
            pickedSlotsAnimator.SetBool(SLOTS_CHARACTERS, false);
            pickedSlotsAnimator.SetBool(SLOTS_MAP, false);
            pickedSlotsAnimator.SetBool(SelectedCategory, true);
            UpdateCrosses();
        }

        public void UpdateCrosses()
        {
            // The selected category's own button stops taking raycasts, so pressing it again does
            // nothing; abilities gives (false, true) with only ability crosses shown. A null
            // category, before any call sets one, matches no case and changes nothing.
            switch (SelectedCategory)
            {
                case SLOTS_HIDE:
                case SLOTS_MAP:
                case SLOTS_CHARACTERS:
                    UpdateButtonsRaycasts(true, true);
                    this.equipmentSlotsController.SetCrossesActive(false, false);
                    break;

                case SLOTS_ABILITIES:
                    UpdateButtonsRaycasts(false, true);
                    this.equipmentSlotsController.SetCrossesActive(true, false);
                    break;

                case SLOTS_COMMON:
                    UpdateButtonsRaycasts(true, false);
                    this.equipmentSlotsController.SetCrossesActive(false, true);
                    break;
            }
        }

        private void UpdateButtonsRaycasts(bool abilitiesButtonRaycast, bool commonButtonRaycast)
        {
            abilitiesButton.raycastTarget = abilitiesButtonRaycast;
            commonButton.raycastTarget = commonButtonRaycast;
        }
    }

}
