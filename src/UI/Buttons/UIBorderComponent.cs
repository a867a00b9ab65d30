/*
 * Shows a rank-dependent border image on weapon buttons. Refresh takes the rank from the item's
 * star count, or fixes it at 0 when firstLevelOnly is set. UpdateMainBack then hides the
 * previously shown image, shows the one configured for the clamped rank and assigns its sprite.
 * The component subscribes to item upgrade events in InternalInit and unsubscribes in Release,
 * refreshing only when the upgraded item is a weapon.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UIBorderComponent : UIComponentBase
    {
        [SerializeField] private RankOption[] ranksOptions;
        [SerializeField] private bool firstLevelOnly;
        private Image currentBorder;
        private int currentDisplayRank = int.MinValue;

        public override bool CanHaveComponent(IUIButton button) => button.Type.IsWeapon() ;

        public override void Refresh()
        {
            int rank = firstLevelOnly ? 0 : GunVisualCtrl.CalculateStars(Button.Id);
            UpdateMainBack(rank);
        }
        
        public override void Release()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= PlayFabUpgradeCharacteristicsCtrlOnItemUpgraded;
        }

        protected override void InternalInit()
        {
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += PlayFabUpgradeCharacteristicsCtrlOnItemUpgraded;
        }

        private void PlayFabUpgradeCharacteristicsCtrlOnItemUpgraded(string itemId)
        {
            // Any weapon upgrade refreshes this button, not only upgrades of its own item. Ids
            // with no info give null here and are ignored.
            if(UnlockableItemsManager.GameplayItems.GetGameplayItemInfo(itemId)?.itemType != GameplayItemType.Weapon)
                return;
            
            Refresh();
        }

        private void UpdateMainBack(int rank)
        {
            if (rank == currentDisplayRank
                || ranksOptions == null
                || ranksOptions.Length == 0)
                return;

            currentBorder.EnableSafe(false);

            // Ranks beyond the configured options reuse the last one; for example, rank 5 with
            // three options shows option 2.
            rank = Mathf.Clamp(rank, 0, ranksOptions.Length - 1);

            RankOption option = ranksOptions[rank];
            currentBorder = option.backImage;

            currentBorder.EnableSafe(true);
            currentBorder.sprite = option.backSprite;
        }
    }
}
