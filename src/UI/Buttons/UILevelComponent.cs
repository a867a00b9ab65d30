/*
 * Shows an item's upgrade level as "current/15" on non-weapon buttons. The label and its image are
 * hidden when GetUnlockState returns true or when the player does not own the item. The component
 * listens for upgrade events from InternalInit until Release and refreshes only when the upgraded
 * id equals this button's id. Both graphics are handed out through IGraphicsProvider.
 */
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using System;
using UI.Configs;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UILevelComponent : UIComponentBase, IGraphicsProvider
    {
        [SerializeField] private Text levelValue;
        [SerializeField] private Image image;

        public override bool CanHaveComponent(IUIButton button)
        {
            return !button.Type.IsWeapon();
        }

        protected override void InternalInit()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnItemUpgraded;
            Refresh();
        }

        public override void Release()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnItemUpgraded;
        }

        public override void Refresh()
        {
            var state = GetUnlockState();
            if (state)
            {
                ActivateUI(false);
                return;
            }

            var needActivate = PurchasableItemsManager.PlayerHasItem(Button.Id);
            ActivateUI(needActivate);

            if (!needActivate)
                return;

            var currentLevel = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(Button.Id).GetCurrentLevel();
            // For example, a stored level of 0 displays as 2/15. The clamp keeps the shown value
            // between 1 and 15, so a stored 14 shows 15/15.
            currentLevel += 2;

            levelValue.text = Mathf.Clamp(currentLevel, 1, 15) + "/15";
        }

        private void OnItemUpgraded(string itemId)
        {
            if (Button.Id != itemId)
                return;

            Refresh();
        }

        protected override void ActivateUI(bool value)
        {
            levelValue.EnableSafe(value);
            image.EnableSafe(value);
        }

        public Graphic[] GetGraphics()
        {
            return new Graphic[]
            {
                this.image,
                this.levelValue,
            };
        }

        public Graphic GetGraphic()
        {
            // Returns null, so this component's graphics come only from GetGraphics.
            return null;
        }
    }
}
