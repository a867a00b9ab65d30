/*
 * Shows a buy marker on a button only when the item is not owned, not unique and not level-locked,
 * and neither of two tutorials is running. InternalInit subscribes to purchase results from the
 * item, offer and equipment purchase paths, then refreshes once. Each callback simply runs Refresh
 * again, and Release removes all three subscriptions.
 */
using System.Collections.Generic;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UI.UGUI;
using UI.UGUI.Offers;
using UnityEngine;

namespace UI.Buttons
{
    public class UIBuyableComponent : UIComponentBase
    {
        public GameObject buyableObject;

        public override void Refresh()
        {
            // While either tutorial runs, the marker stays hidden whether or not the item is
            // owned.
            if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialAbilitiesAndWeapons)
                || TutorialManager.IsTutorialInProgress(TutorialType.TutorialReinforcementsAndTowers))
            {
                ActivateUI(false);
                return;
            }


            // GetUnlockState also fills gameplayItemInfo, so it must run before the null check. A
            // locked item, or one with no info, hides the marker.
            if (GetUnlockState() || gameplayItemInfo == null)
            {
                ActivateUI(false);
                return;
            }

            var isUnique = UniqueItemsManager.IsUniqueItem(gameplayItemInfo.itemId);
            // Uniqueness is checked against the info's item id, while ownership uses the button
            // id.
            var itemOwned = PurchasableItemsManager.PlayerHasItem(Button.Id);
            
            ActivateUI(!itemOwned && !isUnique);
        }

        public override void Release()
        {
            PurchasableItemsManager.BuyCallBack -= PurchasableItemsManagerOnBuyCallBack;
            OffersPurchaseManager.BuyCallBack -= OffersPurchaseManagerOnBuyCallBack;
            EquipmentPurchaseExtensions.StopCoroutine(BuyCallBack);
        }

        protected override void InternalInit()
        {
            PurchasableItemsManager.BuyCallBack += PurchasableItemsManagerOnBuyCallBack;
            OffersPurchaseManager.BuyCallBack += OffersPurchaseManagerOnBuyCallBack;
            EquipmentPurchaseExtensions.StartCoroutine(BuyCallBack);
            Refresh();
        }

        private void OffersPurchaseManagerOnBuyCallBack(bool arg1, OfferUIInfo arg2, PlayFab.PlayFabError arg3)
        {
            Refresh();
        }

        private void BuyCallBack(bool result,
                                 List<SmartPurchasableItemManager.BuyedItem> items,
                                 PlayFab.PlayFabError error)
        {
            Refresh();
        }

        private void PurchasableItemsManagerOnBuyCallBack(bool buyResult, string itemId)
        {
            Refresh();
        }

        protected override void ActivateUI(bool activate)
        {
            buyableObject.SetActiveSafe(activate);
        }
    }
}
