using System;
using System.Collections.Generic;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The workshop: tabs of producible chips and resources, and the production queue of the
    /// player's slots, each a copy of the item template. The panel is recorded in the window stack
    /// with a fake push. The static actions let the item handlers reach the open panel.
    /// </summary>
    public class WorkshopPanel : MonoBehaviour
    {
        public static Action ShowNotEnoughSlotsWarning;
        public static Action AddItemInQueue;
        public static Action OnPlayFabRequest;
        public static Action OnPlayFabResponse;

        [SerializeField] private GameObject mainPanel;
        [SerializeField] private GameObject chipsTab;
        [SerializeField] private GameObject resourcesTab;
        [SerializeField] private GameObject requestBlocker;
        [SerializeField] private GameObject slotsHolder;
        [SerializeField] private WorkshopItemUIHandler itemPrefab;
        [SerializeField] private GameObject workshopRewardPrefab;

        private readonly List<WorkshopInProductionItemInfo> inProduction = new List<WorkshopInProductionItemInfo>();

        public WorkshopShowOption ShownOption { get; private set; }

        /// <summary>
        /// The missing amount of the currency: hard currency leads to the money shop, other
        /// currencies to the funds window, whose transfer button runs onTransfer.
        /// </summary>
        public static void ShowNoMoneyWarning(int missingAmount, string currency, Action onTransfer = null)
        {
            NotificationViewManager.ShowInsufficientFundsWindow(missingAmount,
                currency.IsHardCurrency() ? InsufficientFundsWindowType.Money : InsufficientFundsWindowType.Details,
                onTransfer);
        }

        /// <summary>
        /// The item produced in the slot, or null when the slot holds none.
        /// </summary>
        public static WorkshopInProductionItemInfo GetInProductionItemInfoFromSlot(int slotIndex)
        {
            var progress = PlayFabWorkshopCtrl.PlayerData?.Progress;
            if (progress == null || slotIndex < 0 || slotIndex >= progress.Length || progress[slotIndex] == null)
            {
                return null;
            }
            return CreateInfo(progress[slotIndex], slotIndex);
        }

        /// <summary>
        /// The item in production that is ready first, or null when nothing is produced.
        /// </summary>
        public static WorkshopInProductionItemInfo GetNearestProducedItemInfo()
        {
            var progress = PlayFabWorkshopCtrl.PlayerData?.Progress;
            if (progress == null)
            {
                return null;
            }
            int nearest = -1;
            for (int i = 0; i < progress.Length; i++)
            {
                if (progress[i]?.ReadyTime == null)
                {
                    continue;
                }
                if (nearest < 0 || progress[i].ReadyTime.Value < progress[nearest].ReadyTime.Value)
                {
                    nearest = i;
                }
            }
            return nearest < 0 ? null : CreateInfo(progress[nearest], nearest);
        }

        public void ShowMainPanel(WorkshopShowOption option)
        {
            ShownOption = option;
            if (chipsTab != null)
            {
                chipsTab.SetActive(option == WorkshopShowOption.Chips);
            }
            if (resourcesTab != null)
            {
                resourcesTab.SetActive(option == WorkshopShowOption.Resources);
            }
            if (!MainPanel.activeSelf)
            {
                MainPanel.SetActive(true);
                WindowManager.FakePushPanel(PanelType.WorkshopPanel);
            }
            Refresh();
        }

        public void CloseMainPanel()
        {
            if (!MainPanel.activeSelf)
            {
                return;
            }
            MainPanel.SetActive(false);
            WindowManager.FakePopPanel(PanelType.WorkshopPanel);
        }

        private GameObject MainPanel => mainPanel != null ? mainPanel : gameObject;

        private void Awake()
        {
            WorkshopRewardsCreator.Initialize(workshopRewardPrefab);
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += OnWorkshopPlayerDataUpdated;
            ShowNotEnoughSlotsWarning = OnNotEnoughSlots;
            AddItemInQueue = OnAddItemInQueue;
            OnPlayFabRequest = () => SetBlocked(true);
            OnPlayFabResponse = () => SetBlocked(false);
        }

        private void OnDestroy()
        {
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated -= OnWorkshopPlayerDataUpdated;
            ShowNotEnoughSlotsWarning = null;
            AddItemInQueue = null;
            OnPlayFabRequest = null;
            OnPlayFabResponse = null;
        }

        /// <summary>
        /// The slots' times left; a slot whose item is ready is shown again as produced.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < inProduction.Count; i++)
            {
                if (inProduction[i].ItemUIInfo.HandlerState.InProduction() && inProduction[i].ItemHandler.RefreshInProductionHandlerInfo(inProduction[i]))
                {
                    Refresh();
                    return;
                }
            }
        }

        private void OnWorkshopPlayerDataUpdated()
        {
            if (MainPanel.activeSelf)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            FillItems(ShownOption.IsChipsOption() ? chipsTab : resourcesTab, ShownOption.IsChipsOption());
            FillSlots();
        }

        /// <summary>
        /// The producible items of the tab, those that can be produced first.
        /// </summary>
        private void FillItems(GameObject tab, bool chips)
        {
            if (tab == null)
            {
                return;
            }
            tab.DestroyAllChilds();
            foreach (var itemId in PlayFabWorkshopCtrl.AllWorkshopItemsInfo.Keys)
            {
                var info = new WorkshopItemUIInfo(PlayFabCatalogsCtrl.GetCatalogItem("chests", itemId));
                if (info.IsChipItem == chips)
                {
                    Instantiate(itemPrefab, tab.transform).ConfigureWorkshopItemUI(info);
                }
            }
            tab.SortWorkshopUIHandlers();
        }

        /// <summary>
        /// A slot for each of the player's slots: its item in production, or empty, or locked until
        /// the workshop's level opens it.
        /// </summary>
        private void FillSlots()
        {
            slotsHolder.DestroyAllChilds();
            inProduction.Clear();
            foreach (var slot in PlayFabWorkshopCtrl.SlotsForLevels)
            {
                var item = GetInProductionItemInfoFromSlot(slot.SlotIndex);
                var info = item?.ItemUIInfo ?? new WorkshopItemUIInfo(slot.RequiredLevel > PlayFabWorkshopCtrl.PlayerData.Level
                    ? WorkshopHandlerState.SlotLocked : WorkshopHandlerState.Empty, slot.SlotIndex, slot.RequiredLevel);
                if (item != null && WorkshopHelper.GetProducedItemState(item.InProductionItemInfo).Produced())
                {
                    info.SetProducedItemState();
                }
                var handler = Instantiate(itemPrefab, slotsHolder.transform);
                handler.ConfigureWorkshopItemUI(info);
                if (item != null)
                {
                    item.ItemHandler = handler;
                    inProduction.Add(item);
                }
            }
        }

        private static void OnNotEnoughSlots()
        {
            NotificationViewManager.ShowPremiumWarningForWorkshopSlots(PlayFabWorkshopCtrl.MaximumSlotsUsed()
                ? WorkshopWarningOption.MaximumSlots
                : WorkshopWarningOption.BuyPremiumToUseSlots);
        }

        /// <summary>
        /// A new item in the queue: the slots are read again from the workshop data.
        /// </summary>
        private void OnAddItemInQueue()
        {
            PlayFabWorkshopCtrl.RefreshWorkshopInfo();
        }

        private void SetBlocked(bool blocked)
        {
            if (requestBlocker != null)
            {
                requestBlocker.SetActive(blocked);
            }
        }

        private static WorkshopInProductionItemInfo CreateInfo(Core.PlayFab.Structures.WorkshopPlayerData.InProductionItemInfo item, int slotIndex)
        {
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogName, item.ItemId);
            return new WorkshopInProductionItemInfo
            {
                InProductionItemInfo = item,
                ItemUIInfo = catalogItem != null
                    ? new WorkshopItemUIInfo(catalogItem, WorkshopHandlerState.InProduction, slotIndex)
                    : new WorkshopItemUIInfo(WorkshopHandlerState.InProduction, slotIndex)
            };
        }
    }
}
