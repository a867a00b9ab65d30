/*
 * Fills an item description panel for a selected button with its localized title and text, a
 * weapon damage line with clip and reload values, a buy price and an ability cooldown. SetBtn runs
 * the three Show methods and remembers the button. The panel redraws that button when it is
 * re-enabled or when PlayFabUpgradeCharacteristicsCtrl reports an upgraded item. Disabling forgets
 * the button, so after re-enabling nothing is redrawn until SetBtn is called again.
 */
namespace UI.UGUI
{
    using System;

    using Core;
    using Core.GameLogic.Guns;

    using SolleTia.CharacterUpgrades.UI;
    using Core.Upgrades;
    using UnityEngine;
    using UnityEngine.UI;
    using JetBrains.Annotations;
    using UI.Buttons;
    using global::Tutorial.DynamicTutorial;

    public class EquipmentDescriptionCtrl : MonoBehaviour
    {
        public Text descriptionLabel;

        public Text descriptionTitleLabel;

        public GameObject[] sliderIconsMeele;

        public GameObject[] sliderIconsRange;

        public UpgradeStatsLineController weaponStatsLineController;

        public Text priceLabel;

        public Text timeLabel;

        public Text clipSize;

        public Text reloadTime;

        /// <summary>
        /// The button last passed to SetBtn; null before the first call and after OnDisable.
        /// </summary>
        private IUIButton savedButton;

        public void SetBtn(IUIButton selectedBtn)
        {
            descriptionTitleLabel.SetTextSafe(UIFactory.Buttons.UnlockableItemsContainer.GetLocalization(selectedBtn.Id,
                                                                                               LocalizationType.Title));
            descriptionLabel.SetTextSafe(UIFactory.Buttons.UnlockableItemsContainer.GetLocalization(selectedBtn.Id,
                                                                                          LocalizationType.Description));

            ShowWeapon(selectedBtn);
            ShowPrice(selectedBtn.Id);
            ShowAbility(selectedBtn);

            savedButton = selectedBtn;
        }

        [UsedImplicitly]
        protected void Awake()
        {
            // Static event, so the handler is removed in OnDestroy to stop calls from reaching a
            // destroyed component.
            SolleTia.BackEnd.PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += PlayFabUpgradeCharacteristicsCtrlOnItemUpgraded;
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            SolleTia.BackEnd.PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= PlayFabUpgradeCharacteristicsCtrlOnItemUpgraded;
        }

        /// <summary>
        /// Any upgraded item triggers a full redraw of the saved button, not only when itemId
        /// matches it.
        /// </summary>
        private void PlayFabUpgradeCharacteristicsCtrlOnItemUpgraded(string itemId)
        {
            RefreshSavedButton();
        }

        [UsedImplicitly]
        protected void OnEnable()
        {
            // On the first enable savedButton is still null, so this does nothing until SetBtn has
            // run.
            RefreshSavedButton();
        }

        [UsedImplicitly]
        protected void OnDisable()
        {
            savedButton = null;
        }

        private void RefreshSavedButton()
        {
            if (savedButton == null) return;
            SetBtn(savedButton);
        }

        private void ShowWeapon(IUIButton button)
        {
            // Hidden up front and re-shown only when a gun config exists; text is only written
            // when a gun config exists.
            reloadTime?.gameObject.SetActiveSafe(false);
            clipSize?.gameObject.SetActiveSafe(false);

            if (!button.Type.IsWeapon())
            {
                weaponStatsLineController.SetGameObjectActiveSafe(false);
                return;
            }
            
            weaponStatsLineController.SetGameObjectActiveSafe(true);

            var curItem = SolleTia.BackEnd.PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(button.Id);
            // nextLevel is clamped: at the maximum level the next damage equals the current
            // damage, and a current level below the initial one is raised to the initial level.
            var curLevel = curItem.GetCurrentLevel();
            var maxLevel = UpgradesHandler.MAX_UPGRADES_LEVEL;
            var nextLevel = Mathf.Clamp(curItem.GetCurrentLevel() + 1, UpgradesHandler.INITIAL_UPGRADES_LEVEL, UpgradesHandler.MAX_UPGRADES_LEVEL);

            // The four damage values give the line its range, from the initial to the max level,
            // plus the current and next points on it.
            var minDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(button.Id, UpgradesHandler.INITIAL_UPGRADES_LEVEL);
            var curDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(button.Id, curItem.GetCurrentLevel());
            var nextDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(button.Id, nextLevel);
            var maxDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(button.Id, UpgradesHandler.MAX_UPGRADES_LEVEL);
            weaponStatsLineController.SetLine(minDamage, maxDamage, curDamage, nextDamage, curLevel, maxLevel, false);

            // Only the sword and hammer ids count as melee; every other weapon shows the ranged
            // icons.
            var isMeele = button.Id == GunManager.GUN_SWORD_ID || button.Id == GunManager.GUN_HAMMER_ID;
            foreach (var meeleIcon in sliderIconsMeele)
            {
                meeleIcon.SetActiveSafe(isMeele);
            }

            foreach (var rangedIcon in sliderIconsRange)
            {
                rangedIcon.SetActiveSafe(!isMeele);
            }

            var gunConfig = Core.SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(button.Id);
            if (gunConfig != null)
            {
                // The "##.##" format keeps up to two decimals and drops trailing zeros, so 1.5
                // prints "1.5" and 30 prints "30".
                clipSize.text = gunConfig.ClipSize.ToString("##.##");
                reloadTime.text = gunConfig.ReloadTime.ToString("##.##");
                clipSize.gameObject.SetActiveSafe(true);
                reloadTime.gameObject.SetActiveSafe(true);
            }
        }

        private void ShowPrice(string itemId)
        {
            if (priceLabel == null) return;
            // A null price means the item has no buy price, and the label is hidden.
            var itemPrice = UIHelper.GetSellableItemBuyPrice(itemId);
            if (itemPrice == null)
            {
                priceLabel.gameObject.SetActiveSafe(false);
                return;
            }

            priceLabel.gameObject.SetActiveSafe(true);
            priceLabel.text = itemPrice.ToString();
        }

        private void ShowAbility(IUIButton button)
        {
            // Items that are not abilities hide the cooldown label and stop here.
            if (!button.Type.IsAbility())
            {
                timeLabel.SetGameObjectActiveSafe(false);
                return;
            }

            var skillConfig = Core.SharedSingletons.ConfigsContainer.GetConfig<Core.GameLogic.GameObjects.SkillConfig>(button.Id);
            // The label is hidden on the missing-config branch; this branch writes the text
            // and re-activates it.
            if (skillConfig != null)
            {
                timeLabel.SetGameObjectActiveSafe(true);
                timeLabel.text = skillConfig.CoolDownTime.ToString();
            }
            else
                timeLabel.gameObject.SetActiveSafe(false);
        }
    }
}
