/*
 * Keeps the equipment detail view in step with one selected button. Selecting a button deselects
 * the previous one, releases and rebuilds preview buttons under each preview position, passes the
 * button to EquipmentDescriptionCtrl and the upgrades panel, and sets which action buttons and
 * labels show. Unlockable items go through ConfigureUIForUnlockableItem, which derives visibility
 * from the item's frontend unlock state, whether it can be bought, and its upgrade state. Other
 * items show accept only when their lock component allows equipping. Upgrade start and finish
 * events refresh the current selection; they are subscribed in Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Helpers;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using UI.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class EquipmentSelectorGridSelection : MonoBehaviour
	{
		#region Public Fields

		public GameObject acceptBtn;
		public GameObject startUnlockBtn;
		public GameObject buyUnlockBtn;
		public GameObject waitingAnimationObject;

		public GameObject upgradeButton;
		public GameObject upgradeNowButton;
		public GameObject aboutButton;
		public GameObject buyItemButton;

		public Text buyUnlockPriceLabel;
		public Text unlockDurationLabel;
		public Text requiresLevelLabel;
		public Text upgradePriceText;
		public Text upgradeNowPriceText;
		public Text buyItemRealPriceText;
		public Text buyItemMoneyPriceText;
		public Image buyItemMoneySprite;

		public Transform[] previewPositions;
		#endregion

		#region Private Fields

		/// <summary>
		/// Button component of upgradeNowButton, cached in Awake; UpdateUpgradeNowPrice changes its
		/// interactable flag only when it was found.
		/// </summary>
		private Button upgradeNowButtonBtn;
		private EquipmentDescriptionCtrl equipCtrl;
		private CharacteristicsValue currentItemUpgradeCharacteristic;
		/// <summary>
		/// Preview buttons keyed by holder transform, so ClearAllPreview can release them back to
		/// UIFactory before the next selection.
		/// </summary>
		private Dictionary<Transform, IUIButton> _currentPreviews = new Dictionary<Transform, IUIButton>();
		/// <summary>
		/// SetSelection runs Awake while this is false, so equipCtrl and the cached button exist
		/// before first use.
		/// </summary>
		private bool initialized;
		#endregion

		#region Serialized Field
		[SerializeField] private UpgradesDescriptionPanel upgradesDescriptionPanel;
		#endregion

		#region public Properties

		#region SelectedBtn ( Property )
		private IUIButton selectedButton;

		public virtual IUIButton SelectedBtn
		{
			get => selectedButton;
			set
			{
				// Assigning the current button again returns early, so its previews are not
				// released and recreated.
				if (value == selectedButton)
					return;

				// The old button is deselected before the field changes; SetSelection then selects
				// the new one.
				selectedButton?.GetUIComponent<IUISelectable>()?.Select(false);
				selectedButton = value;
				SetSelection(selectedButton);

				if (selectedButton != null)
				{
					// The upgrades panel is updated only for a non-null selection; clearing leaves
					// its last item info in place.
					upgradesDescriptionPanel?.SetItemInfo(selectedButton.Id, null);
				}
			}

		}
		#endregion

		#endregion

		public void UpdateUpgradeNowPrice(string newValue, bool available)
		{
			upgradeNowPriceText.text = newValue;
			if (upgradeNowButtonBtn != null)
				upgradeNowButtonBtn.interactable = available;
		}

		private void Awake()
		{
			equipCtrl = GetComponent<EquipmentDescriptionCtrl>();
			if (upgradeNowButton != null)
				upgradeNowButtonBtn = upgradeNowButton?.GetComponent<Button>();
			initialized = true;
			// Both events reach the string overload, which ignores the item id and refreshes
			// whatever is selected.
			PlayFabUpgradeCharacteristicsCtrl.OnItemUpgradeStart += RefreshSelectedButton;
			PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += RefreshSelectedButton;
		}
		private void OnDestroy()
		{
			PlayFabUpgradeCharacteristicsCtrl.OnItemUpgradeStart -= RefreshSelectedButton;
			PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= RefreshSelectedButton;
			// Clearing the selection here also runs SetSelection(null), which releases every
			// preview button.
			SelectedBtn = null;
		}

		public void RefreshSelectedButton()
		{
			if (SelectedBtn == null)
				return;
			RefreshPricesAndButtons(SelectedBtn);
		}

		private void RefreshSelectedButton(string itemId)
		{
			if (SelectedBtn == null)
				return;
			RefreshPricesAndButtons(SelectedBtn);
		}

		public void SetSelection(IUIButton gridButton)
		{
			if (!initialized)
			{
				Awake();
			}

			// Previews are released before the null check, so a null selection leaves none behind.
			ClearAllPreview();

			if (gridButton == null)
				return;

			equipCtrl.SetBtn(gridButton);

			foreach (var previewPosition in previewPositions)
				SetPreview(previewPosition, gridButton);

			gridButton.GetUIComponent<IUISelectable>()?.Select(true);

			if (gridButton.Type.IsUnlockableType())
			{
				ConfigureUIForUnlockableItem(gridButton.Id, false);
			}
			else
			{
				waitingAnimationObject.SetActiveSafe(false);
				startUnlockBtn.SetActiveSafe(false);
				buyUnlockBtn.SetActiveSafe(false);
				upgradeButton.SetActiveSafe(false);
				upgradeNowButton.SetActiveSafe(false);
				aboutButton.SetActiveSafe(false);
				buyItemButton.SetActiveSafe(false);
				requiresLevelLabel.SetGameObjectActiveSafe(false);

				// A button with no lock component counts as locked: accept stays hidden and the
				// required-level label is shown.
				var isUnlocked = gridButton.GetUIComponent<UILockComponent>()?.IsUnlockedForEquip ?? false;

				acceptBtn.SetActiveSafe(isUnlocked);

				if (!isUnlocked && requiresLevelLabel)
				{
					requiresLevelLabel.SetGameObjectActiveSafe(true);
					// The shown level is the stored one plus one; an UnlockLevel of 4 displays as
					// 5.
					requiresLevelLabel.text = Localization.Get("inventory_requires_level_with_enter") + " " + (gridButton.UnlockLevel + 1);
				}
			}
		}

		public void RefreshPricesAndButtons(IUIButton button)
		{
			if (button == null)
			{
				// A null argument falls back to the current selection; if both are null nothing
				// happens.
				button = selectedButton;
			}

			if (button == null)
				return;

			button.Refresh();

			// Non-unlockable items are only refreshed; their action buttons are not reconfigured
			// here.
			if (button.Type.IsUnlockableType())
			{
				ConfigureUIForUnlockableItem(button.Id, false);
			}
		}

		protected void ClearAllPreview()
		{
			foreach (var sceneObject in _currentPreviews.Values)
				UIFactory.Buttons?.ReleaseButton(sceneObject);
			_currentPreviews.Clear();
		}

		protected void SetPreview(Transform holder, IUIButton button)
		{
			if (holder == null)
				return;

			IUIButton preview = UIFactory.Buttons.CreateButton(new ButtonCreationSettings(ButtonCreationType.PreviewWithQuality, button.Id), holder);
			// Storing by holder lets ClearAllPreview release this preview later.
			_currentPreviews[holder] = preview;
		}

		/// <summary>
		/// lockedUIState forces the waiting state, as an unlock request in progress does, except
		/// for items that are unlocked or locked by level. Exceptions are logged, not thrown,
		/// leaving the buttons as far as they were set.
		/// </summary>
		public void ConfigureUIForUnlockableItem(string itemId, bool lockedUIState)
		{
			try
			{
				var stateForItem = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(itemId);
				var gameplayItemInfo = UnlockableItemsManager.GameplayItemInfoWithId(itemId);

				var minLevelForItem = UnlockableItemsManager.RequiredLevelForUnlockableItemWithId(itemId);

				requiresLevelLabel.text = (Localization.Get("inventory_requires_level_with_enter") + " " + (minLevelForItem + 1));

				// Unlocked and level-locked items are never shown as waiting, even while an unlock
				// request runs.
				var itemLockedByLevelOrUnlocked = ((stateForItem == UnlockableItemFrontendState.ItemUnlocked) ||
																	(stateForItem == UnlockableItemFrontendState.ItemLockedByLevel));

				var itemLockedByUnlockingProcess = (
											lockedUIState ||
											UnlockableItemsManager.UnlockRequestInProgress()
										) && !itemLockedByLevelOrUnlocked;

				// These four start hidden; the branches below turn on at most the one that
				// applies.
				upgradeNowButton.SetActiveSafe(false);
				upgradeButton.SetActiveSafe(false);
				buyItemButton.SetActiveSafe(false);
				aboutButton.SetActiveSafe(false);

				if (itemLockedByUnlockingProcess)
				{
					buyUnlockBtn.SetActiveSafe(false);
					startUnlockBtn.SetActiveSafe(false);
					acceptBtn.SetActiveSafe(false);
					requiresLevelLabel.SetGameObjectActiveSafe(false);

					waitingAnimationObject.SetActiveSafe(true);
				}
				else
				{
					waitingAnimationObject.SetActiveSafe(false);

					buyUnlockBtn.SetActiveSafe(stateForItem == UnlockableItemFrontendState.ItemUnlocking);
					startUnlockBtn.SetActiveSafe(stateForItem == UnlockableItemFrontendState.ItemLocked);
					acceptBtn.SetActiveSafe(stateForItem == UnlockableItemFrontendState.ItemUnlocked);
					requiresLevelLabel.SetGameObjectActiveSafe(stateForItem == UnlockableItemFrontendState.ItemLockedByLevel);

					buyItemRealPriceText.EnableSafe(false);
					buyItemMoneyPriceText.EnableSafe(false);
					buyItemMoneySprite.EnableSafe(false);
					var purschasableInfo = Network.Purchases.PurchaseManagers.PurchasableItemsManager.GetPurchasableItemInfo(itemId);
					// Buying is offered only for a purchasable item the player does not have;
					// real-money items also need the purchase module to be ready.
					if (purschasableInfo != null && !Network.Purchases.PurchaseManagers.PurchasableItemsManager.PlayerHasItem(itemId))
					{
						var canShowBuyBtn = !purschasableInfo.Currency.IsRealMoney() || Network.Purchases.PurchaseModule.IsPurchaserReady;
						buyItemButton.SetActiveSafe(stateForItem == UnlockableItemFrontendState.ItemAvailableToBuy && canShowBuyBtn);
						// The price text is set only when the buy button actually became visible.
						if (buyItemButton.activeSelf)
						{
							ConfigureBuyPrice(purschasableInfo);
						}
					}
					else
					{
						currentItemUpgradeCharacteristic = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
						if (stateForItem == UnlockableItemFrontendState.ItemUnlocked)
						{
							// With no upgrade running or one finished, level 13 or more shows the
							// about button; level 12 still shows upgrade with its details cost.
							if (currentItemUpgradeCharacteristic.IsNotUnderUpgrade || currentItemUpgradeCharacteristic.IsUnderUpgradeAndUpgraded)
							{
								if (currentItemUpgradeCharacteristic.GetCurrentLevel() >= 13)
								{
									aboutButton.SetActiveSafe(true);
								}
								else
								{
									upgradeButton.SetActiveSafe(true);
									upgradePriceText.SetTextSafe( UpgradeItems.GetDetailsUpgradeCost(itemId).ToString());

									var lastPanel = WindowManager.GetLastPanelType();
									// Raises the press-upgrade step of one of two upgrade
									// tutorials, chosen by EquipmentAnimator.LastItemType, unless
									// that tutorial already sits at its back or free-speed-up
									// step.
									if (lastPanel == null || lastPanel == PanelType.EquipmentPanel)
									{
										if (EquipmentAnimator.LastItemType == GameplayItemType.Weapon)
										{
											var abilitiesTutorial = Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.GetTutorialByType(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeSkillTutorial);
											if (abilitiesTutorial.StateInfo.currentStepId != Tutorial.DynamicTutorial.DynamicTutorialStepType.PressBackAbilities.ToString() &&
												abilitiesTutorial.StateInfo.currentStepId != Tutorial.DynamicTutorial.DynamicTutorialStepType.FreeSpeedUpAbilities.ToString())
											{
												Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeSkillTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.PressUpgradeOnAbilities);
											}
										}
										else
										{
											var weaponsTutorial = Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.GetTutorialByType(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeWeaponTutorial);
											if (weaponsTutorial.StateInfo.currentStepId != Tutorial.DynamicTutorial.DynamicTutorialStepType.PressBackOnWeapons.ToString() &&
												weaponsTutorial.StateInfo.currentStepId != Tutorial.DynamicTutorial.DynamicTutorialStepType.FreeSpeedUpWeapon.ToString())
											{
												Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.UpgradeWeaponTutorial, Tutorial.DynamicTutorial.DynamicTutorialStepType.PressUpgradeOnWeapons);
											}
										}
									}
								}

							}
							else if (upgradesDescriptionPanel != null && upgradesDescriptionPanel.PlayfabRequestInProgress)
							{
								waitingAnimationObject.SetActiveSafe(true);
							}
							else
							{
								upgradeNowButton.SetActiveSafe(true);
								upgradeNowPriceText.SetTextSafe(UpgradeItems.GetMoneyUpgradeCost(itemId).ToString());
							}
						}
					}

					if (stateForItem == UnlockableItemFrontendState.ItemLocked)
					{
						// unlockDuration is read as milliseconds: 90000 gives a span of 1.5
						// minutes before formatting.
						var durationAsTimeSpan = TimeSpan.FromMilliseconds(gameplayItemInfo.unlockDuration);
						unlockDurationLabel.SetTextSafe(StringFormatHelper.TimeSpanForGay(durationAsTimeSpan, false, 2u));
					}

					if (stateForItem == UnlockableItemFrontendState.ItemUnlocking)
					{
						var instantUnlocPrice = UnlockableItemsManager.UnlockPriceForUnlockableItemWithId(itemId);
						var priceString = instantUnlocPrice.ToString();

						buyUnlockPriceLabel.SetTextSafe(priceString);
					}
				}
				// Checked last so either tutorial condition overrides every button chosen above;
				// the waiting animation and labels keep their state.
				if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialAbilitiesAndWeapons))
				{
					buyUnlockBtn.SetActiveSafe(false);
					startUnlockBtn.SetActiveSafe(false);
					acceptBtn.SetActiveSafe(false);
					upgradeButton.SetActiveSafe(false);
					upgradeNowButton.SetActiveSafe(false);
					aboutButton.SetActiveSafe(false);
					buyItemButton.SetActiveSafe(false);
				}
				else if (TutorialManager.TutorialIsActive)
				{
					buyUnlockBtn.SetActiveSafe(false);
					startUnlockBtn.SetActiveSafe(false);
					acceptBtn.SetActiveSafe(false);
					upgradeButton.SetActiveSafe(false);
					upgradeNowButton.SetActiveSafe(false);
					aboutButton.SetActiveSafe(false);
					buyItemButton.SetActiveSafe(false);
				}
			}
			catch (Exception e)
			{
				Core.Debug.LogError(e);
			}
		}

		private void ConfigureBuyPrice(Network.Purchases.PurchaseManagers.PurchasableItemInfo purchasableInfo)
		{
			// Real-money items show the plain price text; others show the money text and sprite,
			// both from the same localized price string.
			if (purchasableInfo.Currency.IsRealMoney())
			{
				buyItemRealPriceText.EnableSafe(true);
				buyItemMoneyPriceText.EnableSafe(false);
				buyItemMoneySprite.EnableSafe(false);
				buyItemRealPriceText.SetTextSafe(purchasableInfo.GetPriceLocalizedString());
			}
			else
			{
				buyItemRealPriceText.EnableSafe(false);
				buyItemMoneyPriceText.EnableSafe(true);
				buyItemMoneySprite.EnableSafe(true);
				buyItemMoneyPriceText.SetTextSafe(purchasableInfo.GetPriceLocalizedString());
			}
		}

	}
}
