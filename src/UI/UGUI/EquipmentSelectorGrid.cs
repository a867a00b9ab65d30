/*
 * Builds a grid of item buttons from ids, tracks the selected one through
 * EquipmentSelectorGridSelection, and routes unlock, purchase, upgrade and accept actions for that
 * selection. FillGrid releases the old buttons and creates one button per id in either the unique
 * or the regular grid. It hooks click, double-click and drag handlers, then sorts, hides unique
 * items of other characters and selects the first regular button. Static events for unlock
 * completion, inventory changes, purchaser start-up, character change and purchase results are
 * subscribed in Awake and removed in OnDestroy. Most of them end in refreshing the selected
 * button's prices and re-raising OnNewSelection. ButtonsDictionary is the shared record of which
 * ids belong to this grid.
 */
namespace UI.UGUI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Buttons;

    using Core;

    using JetBrains.Annotations;

    using Network.Purchases;
    using Network.Purchases.PurchaseManagers;

    using SolleTia.BackEnd;
    using SolleTia.BackEnd.Inventory;

    using UnityEngine;

    public class EquipmentSelectorGrid : EquipmentSelector
    {
        /// <summary>
        /// Set by SetFirst to the first button in the regular grid's child order; SelectFirst
        /// selects it.
        /// </summary>
        public IUIButton FirstElement { get; protected set; }
        /// <summary>
        /// Set true at the start of FillGrid, even when the ids turn out to be null.
        /// </summary>
        public override bool IsFilled { get; protected set; }

        public GameObject newItemPrefab;

        [SerializeField]
        protected GameObject grid;

        /// <summary>
        /// Parent for ids that UniqueItemsManager reports as unique; every other id goes into grid.
        /// </summary>
        [SerializeField]
        protected GameObject uniqueGrid;

        public EquipmentSelectorGridSelection SelectionCtrl;

        [UsedImplicitly]
        [SerializeField]
        private UpgradesDescriptionPanel upgradesDescriptionPanel;
        /// <summary>
        /// Dragged buttons are reparented here when a drag begins.
        /// </summary>
        [SerializeField]
        private GameObject dragLayer;
        [SerializeField]
        private GameObject warningToBuyCharacter;

        [UsedImplicitly]
        protected virtual void Awake()
        {
            // These are static events, so OnDestroy must remove the same handlers or they would
            // keep firing on a destroyed selector.
            UnlockableItemsManager.onUnlockFinishedDelegate += ReconfigureUnlockableItemUI;
            UnlockableItemsManager.OnPlayerItemsChanged += OnPlayerItemsChanged;
            PurchaseModule.OnInitializeCallback += OnInitializePurchaserCallback;
            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            // Paired with StopCoroutine in OnDestroy; BuyCallBack receives the results of tickets
            // created by OnClickBuyItemButton.
            EquipmentPurchaseExtensions.StartCoroutine(BuyCallBack);

            if (upgradesDescriptionPanel != null)
            {
                // The panel is optional; without it, it never requests a button refresh.
                upgradesDescriptionPanel.OnNeedUpdateButtons += OnNeedUpdateButtons;
            }
        }

        private void OnNeedUpdateButtons()
        {
            if (SelectionCtrl != null)
            {
                SelectionCtrl.RefreshSelectedButton();
            }
        }

        [UsedImplicitly]
        protected virtual void OnDestroy()
        {
            UnlockableItemsManager.onUnlockFinishedDelegate -= ReconfigureUnlockableItemUI;
            UnlockableItemsManager.OnPlayerItemsChanged -= OnPlayerItemsChanged;
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaserCallback;
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;

            EquipmentPurchaseExtensions.StopCoroutine(BuyCallBack);

            if (upgradesDescriptionPanel != null)
            {
                upgradesDescriptionPanel.OnNeedUpdateButtons -= OnNeedUpdateButtons;
            }
        }

        private void OnCharacterChanged(string characterId, CharacterState characterState)
        {
            // Refresh runs first so the new character's unique buttons are active before one of
            // them is chosen.
            Refresh();
            TrySelectFirstUniqiueItem(characterId);
        }

        private void OnPlayerItemsChanged(List<PlayerUnlockItem> playerUnlockItems)
        {
            RefreshSelectedBtn();
        }

        private void OnInitializePurchaserCallback()
        {
            RefreshSelectedBtn();
        }

        private void RefreshSelectedBtn()
        {
            if (SelectionCtrl.SelectedBtn == null) return;
            if (SelectionCtrl != null)
            {
                // Recomputes prices and buttons for the current selection, then re-raises
                // OnNewSelection so listeners redraw it.
                SelectionCtrl.RefreshPricesAndButtons(SelectionCtrl.SelectedBtn);
            }

            OnNewSelection?.Invoke(SelectionCtrl.SelectedBtn);
        }

        protected virtual void OnEnable()
        {
            // Each button refreshes its own state, then the regular grid's children are re-sorted;
            // buttons in uniqueGrid are refreshed but not re-sorted.
            foreach (var key in ButtonsDictionary.Keys)
            {
                ButtonsDictionary[key].Refresh();
            }

            grid.SortChilds();
        }

        private void OnLogOut()
        {
        }

        protected virtual void Clear()
        {
            // Buttons go back to UIFactory before the dictionary is emptied, and FirstElement is
            // reset because it pointed into that set.
            foreach (var btn in ButtonsDictionary)
            {
                UIFactory.Buttons.ReleaseButton(btn.Value);
            }
            ButtonsDictionary.Clear();
            FirstElement = null;
        }

        public override void FillGrid(IEnumerable<string> buttonIds)
        {
            IsFilled = true;
            // Clear runs before the null check, so FillGrid(null) leaves an empty grid with
            // IsFilled true, and AfterFill is skipped.
            Clear();
            
            if (buttonIds == null) return;

            foreach (var btnId in buttonIds)
            {
                AddButton(btnId);
            }

            AfterFill();
        }

        protected virtual void AddButton(string elementId)
        {
            // Unique items go to their own grid, which neither SetFirst nor the sort in AfterFill
            // touches.
            var parentTransform = (UniqueItemsManager.IsUniqueItem(elementId)) ? uniqueGrid : grid;

            var buttonSettings = new ButtonCreationSettings(ButtonCreationType.GridButton, elementId);
            var instance = UIFactory.Buttons.CreateButton(buttonSettings, parentTransform);
            ProcessNew(instance);
            InitIcon(instance);
        }

        protected virtual void AfterFill()
        {
            // The order matters: sorting sets child order, Refresh hides other characters' unique
            // buttons, SetFirst reads the sorted order, and SelectFirst selects the result.
            grid.SortChilds();
            Refresh();
            SetFirst();
            SelectFirst();
        }

        protected IUIButton InitIcon(IUIButton button)
        {
            // Clicks select, double clicks select and accept, and starting a drag moves the button
            // onto the drag layer.
            button.OnClick += OnClick;
            button.OnDoubleClick += OnDoubleClick;

            button.GetUIComponent<UIDraggableAddedComponent>().OnDragBegin += OnBeginDragSuccesful;

            return button;
        }

        private void OnBeginDragSuccesful(GameObject dragButton)
        {
            dragButton.gameObject.transform.SetParent(dragLayer.transform);
        }

        protected void ProcessNew(IUIButton button)
        {
            try
            {
                // With a duplicate id the first button stays in the dictionary and the later one
                // is not added.
                if (!ButtonsDictionary.ContainsKey(button.Id))
                {
                    ButtonsDictionary.Add(button.Id, button);
                }
            }
            catch (Exception e)
            {
                Core.Debug.LogError(e);
            }
        }

        protected virtual void SetFirst()
        {
            // Only the regular grid is scanned, so a unique item never becomes FirstElement;
            // children without an IUIButton or with an id not in the dictionary are skipped.
            foreach (var child in grid.transform)
            {
                var button = ((Transform) child).GetComponent<IUIButton>();
                if (button == null) continue;
                if (!ButtonsDictionary.ContainsKey(button.Id)) continue;

                FirstElement = ButtonsDictionary[button.Id];
                break;
            }
        }

        public override void UpdateUpgradeNowPrice(string newValue, bool available)
        {
            SelectionCtrl.UpdateUpgradeNowPrice(newValue, available);
        }

        /*  ┌──────────────────────────────────────────────────────────────────────────┐
            │                             Controller methods                           │
            └──────────────────────────────────────────────────────────────────────────┘*/       

        public void OnClickAccept()
        {
            // Accept does nothing without a selection; otherwise OnAcceptSelection listeners
            // receive the selected button.
            if (SelectionCtrl.SelectedBtn == null)
                return;

            if (OnAcceptSelection != null)
            {
                OnAcceptSelection(SelectionCtrl.SelectedBtn);
            }
        }

        public void OnClickStartUnlock()
        {
            if (SelectionCtrl.SelectedBtn == null)
                return;

            // Ids not in this grid's dictionary are ignored.
            if (!IsMyItem(SelectionCtrl.SelectedBtn.Id)) return;

            // Without premium, only one item can be unlocking at a time; if one is already
            // unlocking, the warning window is shown and its action is OnClickBuyUnlock, which
            // pays to unlock instead.
            if (!PlayFabPremiumCtrl.UserHasPremium() && UnlockableItemsManager.CurrentlyUnlockingItemsCount() > 0)
            {
                NotificationViewManager.ShowPremiumUnlockWarningWindow(SelectionCtrl.SelectedBtn.Id, OnClickBuyUnlock);
                return;
            }
            // The UI is switched to its waiting state before the request; the completion callback
            // clears it and reconfigures the selected item's UI.
            SetWaitingRequestStatusForButtonWithId(SelectionCtrl.SelectedBtn.Id, true);
            SelectionCtrl.ConfigureUIForUnlockableItem(SelectionCtrl.SelectedBtn.Id, true);

            UnlockableItemsManager.StartUnlockItemWithId(SelectionCtrl.SelectedBtn.Id, (result, itemId) => { SetWaitingRequestStatus(false, itemId); });
        }

        public void OnClickBuyUnlock()
        {
            if (SelectionCtrl.SelectedBtn == null) return;

            if (!IsMyItem(SelectionCtrl.SelectedBtn.Id)) return;

            var unlockItemCurrentPrice = UnlockableItemsManager.GameplayItemInfoWithId(SelectionCtrl.SelectedBtn.Id).unlockPrice;

            var moneyCount = PlayFabUserInfoCtrl.GetCurrency("MO");
            // The window gets the shortfall: a price of 500 against a balance of 320 asks for 180.
            if (unlockItemCurrentPrice > moneyCount)
            {
                NotificationViewManager.ShowInsufficientFundsWindow(unlockItemCurrentPrice - moneyCount, InsufficientFundsWindowType.Money);
                return;
            }

            SetWaitingRequestStatusForButtonWithId(SelectionCtrl.SelectedBtn.Id, true);
            SelectionCtrl.ConfigureUIForUnlockableItem(SelectionCtrl.SelectedBtn.Id, true);
            UnlockableItemsManager.PayForUnlockItemWithId(SelectionCtrl.SelectedBtn.Id, (result, itemId) => { SetWaitingRequestStatus(false, itemId); });
        }

        public void OnClickBuyItemButton()
        {
            if (SelectionCtrl.SelectedBtn == null) return;

            if (!IsMyItem(SelectionCtrl.SelectedBtn.Id)) return;

            var purchasableItem = PurchasableItemsManager.GetPurchasableItemInfo(SelectionCtrl.SelectedBtn.Id);
            if (purchasableItem == null) return;

            var amountOfMoney = PlayFabUserInfoCtrl.GetCurrency("MO");
            // Only hard-currency prices are checked against the balance here; Price is cast to
            // int, so 250 against 100 reports 150.
            if (purchasableItem.Currency.IsHardCurrency() && purchasableItem.Price > amountOfMoney)
            {
                NotificationViewManager.ShowInsufficientFundsWindow((int)purchasableItem.Price - amountOfMoney, InsufficientFundsWindowType.Money);
                return;
            }

            SetWaitingRequestStatusForButtonWithId(SelectionCtrl.SelectedBtn.Id, true);
            SelectionCtrl.ConfigureUIForUnlockableItem(SelectionCtrl.SelectedBtn.Id, true);

            // The result comes back later through BuyCallBack.
            SmartPurchasableItemManager.CreateBuyTicket(SelectionCtrl.SelectedBtn.Id, PurchaseTicket.TicketType.Equipment);
        }

        protected void BuyCallBack(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFab.PlayFabError error)
        {
            // Only items from this grid leave the waiting state; the selected button is refreshed
            // whether the purchase succeeded or not.
            if (result && items != null)
            {
                foreach (var item in items)
                {
                    if (ButtonsDictionary.ContainsKey(item.ItemId))
                    {
                        SetWaitingRequestStatus(false, item.ItemId);
                    }
                }
            }
            RefreshSelectedBtn();
        }

        private void SetWaitingRequestStatus(bool active, string itemId)
        {
            SetWaitingRequestStatusForButtonWithId(itemId, active);
            ReconfigureUnlockableItemUI(itemId);
        }

        public void OnClickUpgrade()
        {
            if (SelectionCtrl.SelectedBtn == null) return;

            if (!IsMyItem(SelectionCtrl.SelectedBtn.Id)) return;

            // Null unless another item of the same type is currently upgrading; that id goes to
            // the panel alongside the selected one.
            string currentUpgradableItemId = GetCurrentUpgradableItem();
            upgradesDescriptionPanel.Show(true);
            upgradesDescriptionPanel.SetItemInfo(SelectionCtrl.SelectedBtn.Id, currentUpgradableItemId);
            upgradesDescriptionPanel.UpdateTutorialSteps(true);
        }

        public void OnClickUpgradeNow()
        {
            OnClickUpgrade();
        }

        public void OnClickAboutButton()
        {
            if (SelectionCtrl.SelectedBtn == null) return;

            if (!IsMyItem(SelectionCtrl.SelectedBtn.Id)) return;

            upgradesDescriptionPanel.Show(true);
            // Unlike OnClickUpgrade, the about view passes no current upgradable item.
            upgradesDescriptionPanel.SetItemInfo(SelectionCtrl.SelectedBtn.Id, null);
        }

        private string GetCurrentUpgradableItem()
        {
            if (SelectionCtrl.SelectedBtn == null) return null;

            var currentUpgradableItemId = PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId(SelectionCtrl.SelectedBtn.Type);
            if (string.IsNullOrEmpty(currentUpgradableItemId)) return null;

            // An upgrade of the selected item itself counts as no other upgrade, so null is
            // returned.
            if (currentUpgradableItemId == SelectionCtrl.SelectedBtn.Id) return null;
            
            return currentUpgradableItemId;
        }

        public virtual void SetNewSelection(string newId)
        {
            // Unknown ids are logged and leave the selection unchanged.
            if (ButtonsDictionary.ContainsKey(newId))
            {
                SelectionCtrl.SelectedBtn = ButtonsDictionary[newId];
                OnNewSelection?.Invoke(SelectionCtrl.SelectedBtn);
            }
            else
            {
                Core.Debug.LogError($"Dont find button with id {newId}");
            }
        }

        /*  ┌──────────────────────────────────────────────────────────────────────────┐
            │                             Callbacks                                    │
            └──────────────────────────────────────────────────────────────────────────┘*/  

        public void OnDoubleClick(IUIButton button)
        {
            // The button is selected first so that OnClickAccept accepts it rather than the
            // previous selection.
            OnClick(button);
            OnClickAccept();
        }

        public virtual void OnClick(IUIButton button)
        {
            this.SelectionCtrl.SelectedBtn = button;
            OnNewSelection?.Invoke(this.SelectionCtrl.SelectedBtn);
        }

        public override void ForceSelectButtonId(string buttonId)
        {
            // Overrides the base fallback to SelectFirst: selects the given id, or logs an error
            // if it is not in the grid.
            SetNewSelection(buttonId);
        }

        public override void Refresh()
        {
            foreach (var buttonPair in ButtonsDictionary)
            {
                // Only unique items are touched, and each is shown only when it belongs to the
                // current character; regular buttons keep their state.
                if (!UniqueItemsManager.IsUniqueItem(buttonPair.Key)) continue;

                var isUnique = UniqueItemsManager.IsUniqueItemForCurrentCharacter(buttonPair.Key);
                buttonPair.Value?.gameObject.SetActiveSafe(isUnique);
            }
        }

        public override void SelectFirst()
        {
            // Unlike OnClick, this sets the selection without raising OnNewSelection.
            this.SelectionCtrl.SelectedBtn = FirstElement;
        }

        /*  ┌──────────────────────────────────────────────────────────────────────────┐
            │                             Local Methods                                │
            └──────────────────────────────────────────────────────────────────────────┘*/

        private void TrySelectFirstUniqiueItem(string characterId)
        {
            // The character's unique gun wins if it is in this grid. Otherwise, when the
            // character's first unique ability is in the grid, the first button under uniqueGrid
            // is selected, which may be a different unique item.
            var uniqueWeapon = UniqueItemsManager.GetUniqueGunForCharacter(characterId);
            if (ButtonsDictionary.ContainsKey(uniqueWeapon.ItemId))
            {
                SelectionCtrl.SelectedBtn = ButtonsDictionary[uniqueWeapon.ItemId];
                return;
            }

            var uniqueAbilities = UniqueItemsManager.UniqueAbilities(characterId);
            if (uniqueAbilities == null || uniqueAbilities.Length == 0) return;

            if (!ButtonsDictionary.ContainsKey(uniqueAbilities[0])) return;

            var uniqueBtns = uniqueGrid.GetComponentsInChildren<IUIButton>();
            if (uniqueBtns == null || uniqueBtns.Length == 0) return;
            SelectionCtrl.SelectedBtn = ButtonsDictionary[uniqueBtns[0].Id];
        }

        private void SetWaitingRequestStatusForButtonWithId(string itemId, bool waitingForRequest)
        {
            if (!string.IsNullOrEmpty(itemId) && UnlockableItemsManager.IsUnlockableItemWithId(itemId))
            {
                IUIButton button;
                ButtonsDictionary.TryGetValue(itemId, out button);
            }
        }

        private void ReconfigureUnlockableItemUI(string processedItem)
        {
            if (SelectionCtrl.SelectedBtn != null && UnlockableItemsManager.IsUnlockableItemWithId(SelectionCtrl.SelectedBtn.Id))
            {
                var unlockState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(SelectionCtrl.SelectedBtn.Id);
                // A locked or unlocking item counts as still trying to unlock.
                var isTryingToUnlock = unlockState == UnlockableItemFrontendState.ItemUnlocking ||
                                       unlockState == UnlockableItemFrontendState.ItemLocked;

                // The selected item's UI is rebuilt when it is the processed item or is still
                // locked or unlocking; a finished unlock of another item leaves it alone.
                if (processedItem == SelectionCtrl.SelectedBtn.Id || isTryingToUnlock)
                {
                    SelectionCtrl.ConfigureUIForUnlockableItem(SelectionCtrl.SelectedBtn.Id, false);
                }
            }
        }

        private bool IsMyItem(string itemId)
        {
            // Null or empty ids are never treated as belonging to this grid.
            if (string.IsNullOrEmpty(itemId)) return false;
            return ButtonsDictionary.ContainsKey(itemId);
        }

    }


}
