/*
 * Shows and drives a buy button for the item selected in a linked EquipmentSelectorGridSelection.
 * Clicks and selection changes refresh the price, count, cost block and button visibility through
 * UpdatePurchaseBtn. OnPurchaseSelected checks for a free item or enough "MO" currency, marks a
 * purchase as pending and hands off to PlayFabPurchaseCtrl.BuyItem. The callback clears the
 * pending flag and refreshes again.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Tutorial.DynamicTutorial;
using UI.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class EquipmentSelectorGridPurchased : EquipmentSelectorGrid
	{

		#region Inspector Data

		/// <summary>
		/// Shared selection component; its SelectedBtn is the item every price lookup and purchase
		/// uses.
		/// </summary>
		[SerializeField] private EquipmentSelectorGridSelection equipmentSelectorGridSelection;

		[SerializeField] private GameObject buyBtn;
		[SerializeField] private Text priceLabel;
		[SerializeField] private Text countLabel;
		[SerializeField] private GameObject buyWaitingSprite;

		/// <summary>
		/// When true, a purchase that fails with InsufficientFunds opens the insufficient-funds
		/// window from the callback.
		/// </summary>
		[SerializeField] private bool showInsufficientFundsWindow;

		/// <summary>
		/// Inventory item checked with IsHasFreeItem; owning it lets a purchase skip the currency
		/// check and swaps the cost display to the free block.
		/// </summary>
		[SerializeField] private string freeItemName = "Perks";

	    [SerializeField] private GameObject textCostBlock;
	    [SerializeField] private GameObject freeCostBlock;

		#endregion


		#region Private Properties

		private bool _waitingPurchase;

		/// <summary>
		/// The setter keeps the waiting sprite's active state equal to the flag, so writes go
		/// through this property rather than the field.
		/// </summary>
		private bool WaitingPurchase
		{
			get => _waitingPurchase;

			set
			{
				_waitingPurchase = value;
				buyWaitingSprite.SetActive(_waitingPurchase);
			}
		}

		#endregion

		#region MonoBehaviour

		[UsedImplicitly]
		protected override void Awake()
		{
			// Self-assignment runs the setter once so the waiting sprite starts matching the
			// initial false flag.
			WaitingPurchase = WaitingPurchase;
		}

		[UsedImplicitly]
		protected void OnDisable()
		{
			// Clearing the selection deselects the old button and releases its previews through
			// the SelectedBtn setter.
			equipmentSelectorGridSelection.SelectedBtn = null;
		}

		#endregion

		#region Public Methods

		public override void OnClick(IUIButton button)
		{
			base.OnClick(button);

			UpdatePurchaseBtn();
		}

		public override void SetNewSelection(string newId)
		{
			base.SetNewSelection(newId);

			UpdatePurchaseBtn();
		}

		public void OnPurchaseSelected()
		{
			if (equipmentSelectorGridSelection.SelectedBtn == null)
				return;

			var purchaseInfo = PlayFabPurchaseCtrl.GetPurchaseInfo(equipmentSelectorGridSelection.SelectedBtn.Id, string.Empty);
			// An empty purchase info means there is no offer for this id, so nothing is bought.
			if (purchaseInfo.IsEmpty)
				return;

			// Example: with no free item, a price of 120 and a balance of 100, the
			// not-enough-bills window opens and the purchase stops.
			if (!(PlayFabInventoryCtrl.IsHasFreeItem(freeItemName) || UserHasMoney((int)purchaseInfo.price)))
			{
				NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, Localization.Get("shop_screen_not_enough_bills"));
				return;
			}

			DynamicTutorialsController.Instance.StopSpecificTutorialEvent(DynamicTutorialType.ChangeConsumableTutorial, DynamicTutorialStepType.BuyConsumable);

			// Setting the pending flag before BuyItem makes UpdatePurchaseBtn hide the buy button
			// until the callback, blocking a second purchase.
			WaitingPurchase = true;
			UpdatePurchaseBtn();
			
			PlayFabPurchaseCtrl.BuyItem(purchaseInfo, PurchaseCallBack);
		}

		#endregion

		#region Private Methods

		private bool UserHasMoney(int price)
		{
			// The comparison is inclusive: a balance of 250 covers a price of 250.
			return PlayFabUserInfoCtrl.GetCurrency("MO") >= price;
		}

		/// <summary>
		/// Runs on success and failure alike, so the pending flag is always cleared and the
		/// tutorial step is raised whatever the result.
		/// </summary>
		private void PurchaseCallBack(bool result, List<ItemInstance> items, PlayFabError error = null)
		{
			WaitingPurchase = false;

			UpdatePurchaseBtn();

			DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.ChangeConsumableTutorial, DynamicTutorialStepType.PressBackOnConsumables);

			if (showInsufficientFundsWindow && error?.Error == PlayFabErrorCode.InsufficientFunds)
			{
				NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, null);
			}
		}

		private void UpdatePurchaseBtn()
		{
			if (equipmentSelectorGridSelection.SelectedBtn == null)
			{
				buyBtn.SetActive(false);
				return;
			}

			var purchaseInfo = PlayFabPurchaseCtrl.GetPurchaseInfo(equipmentSelectorGridSelection.SelectedBtn.Id,
																   string.Empty);

			priceLabel.text = purchaseInfo.price.ToString();
			countLabel.text = purchaseInfo.count.ToString();

			// Labels are written even when the button stays hidden; it shows only with no pending
			// purchase, a non-empty offer and a price in "MO".
			buyBtn.SetActive(!WaitingPurchase && !purchaseInfo.IsEmpty && purchaseInfo.virtualCurrency == "MO");

	        var hasFreeItem = PlayFabInventoryCtrl.IsHasFreeItem(freeItemName);
	        freeCostBlock?.SetActive(hasFreeItem);
	        textCostBlock?.SetActive(!hasFreeItem);
        }

		#endregion
	}
}
