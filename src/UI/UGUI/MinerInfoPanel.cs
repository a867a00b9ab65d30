/*
 * Shows one miner's details inside a container that the window manager controls, and rebuilds that
 * view when miner data, inventory or purchase setup change. ShowMinerInfo registers the panel and
 * pauses currency auto-counting. It then creates a miner prefab and configures it, and the
 * prefab's close action leads back to ClosePanel. ClosePanel undoes the registration and the
 * pause, and marks the popup as shown. The ShowState getter has a side effect: it sets
 * needRefreshCooldown, and ClosePanel uses that flag to refresh the offers cooldown once.
 */
using System;
using Core.Extensions;
using SolleTia.BackEnd;
using UI.UGUI.Offers;
using UnityEngine;

namespace UI.UGUI
{
    public class MinerInfoPanel : MonoBehaviour, IManageableWindow
    {
        [SerializeField] private GameObject minerPrefab;
        [SerializeField] private GameObject minerInfoContainer;
        [SerializeField] private GameObject content;
        [SerializeField] private GameObject closeButton;

        [Header("Manageable Window settings")]
        [SerializeField] protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;

        protected Action<IManageableWindow> onWindowClose;

        /// <summary>
        /// These fields are set by ShowMinerInfo and nothing here clears them. Once a miner has
        /// been shown, the refresh handlers below keep reconfiguring it even after the panel
        /// closes.
        /// </summary>
        private MinerUIInfo showedMinerInfo;
        private MinerUIHandler showedMinerUIHandler;

        private bool needRefreshCooldown;

        public void ShowWindow()
        {
            // The window does not build its content here. It asks the miner controller to show the
            // active miner.
            PlayFabMinerCtrl.ShowActiveMinerInfo();
        }

        public void HideWindow()
        {
            ClosePanel();
        }

        /// <summary>
        /// The panel is registered and auto-counting is paused before the null check. A null info
        /// therefore closes the panel again at once through ClosePanel.
        /// </summary>
        public void ShowMinerInfo(MinerUIInfo minerUIInfo, Action callback = null)
        {
            WindowManager.FakePushPanel(PanelType.MinerInfoPanel);

            if (!WindowManager.PopupWindowsInProcessing)
            {
                CurrencyDisplay.EnableAutoCounting(false);
            }

            if (minerUIInfo == null)
            {
                ClosePanel();
                return;
            }

            showedMinerInfo = minerUIInfo;

            // Earlier miner views are destroyed, so the container never holds more than the one
            // shown now.
            minerInfoContainer.DestroyAllChilds();

            content.SetActive(true);
            
            var go = UIHelper.AddChild(minerInfoContainer, minerPrefab);
            showedMinerUIHandler = go.GetComponent<MinerUIHandler>();

            // The discount flag is copied onto the info before configuring, so the view always
            // matches the controller's current discount state.
            minerUIInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
            showedMinerUIHandler.ConfigureMinerUI(minerUIInfo);

            // The close action first closes this panel and then runs the caller's callback, if
            // there is one.
            Action callbackAction = () =>
            {
                ClosePanel();
                callback?.Invoke();
            };

            showedMinerUIHandler.SetActionOnCloseMiner(callbackAction);
        }

        public void ClosePanel()
        {
            // Auto-counting is resumed here only when popup processing is not running, matching
            // the condition under which ShowMinerInfo paused it.
            if (!WindowManager.PopupWindowsInProcessing)
            {
                CurrencyDisplay.EnableAutoCounting(true);
            }

            // The flag was set by the last read of ShowState. Clearing it stops a later close from
            // refreshing the cooldown a second time.
            if (needRefreshCooldown)
            {
                OffersPopupCtrl.RefreshMinerCooldown();
                needRefreshCooldown = false;
            }

            WindowManager.FakePopPanel(PanelType.MinerInfoPanel);
            PlayFabMinerCtrl.SetPopupShowed();

            content.SetActive(false);
            
            // This notifies the window manager, or whatever set OnWindowClose, that the window is
            // done.
            onWindowClose?.Invoke(this);
        }

        private void Awake()
        {
            content.SetActive(false);

            // All three subscriptions made here are removed again in OnDestroy.
            Network.Purchases.PurchaseModule.OnInitializeCallback += PurchaserOnOnInitializeCallback;
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;

            PlayFabMinerCtrl.OnMinersInfoRefresh += OnMinersInfoRefresh;
        }

        private void OnMinersInfoRefresh()
        {
            if (showedMinerInfo == null)
            {
                return;
            }

            // The cached info is reused and only its discount flag is updated. OnUpdateInventory,
            // by contrast, fetches fresh info.
            showedMinerInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
            showedMinerUIHandler.ConfigureMinerUI(showedMinerInfo);
        }

        private void OnDestroy()
        {
            Network.Purchases.PurchaseModule.OnInitializeCallback -= PurchaserOnOnInitializeCallback;
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;

            PlayFabMinerCtrl.OnMinersInfoRefresh -= OnMinersInfoRefresh;
        }

        private void OnUpdateInventory()
        {
            if (showedMinerInfo == null)
            {
                return;
            }

            // Fresh info is fetched by the shown miner's Id and view mode. If the controller
            // returns null, the current view is left as it is.
            MinerUIInfo minerInfo = PlayFabMinerCtrl.GetMinerUIInfo(showedMinerInfo.Id, showedMinerInfo.MinerViewMode);
            if (minerInfo != null)
            {
                minerInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
                showedMinerUIHandler?.ConfigureMinerUI(minerInfo);
            }
        }

        private void PurchaserOnOnInitializeCallback()
        {
            // Once the purchase module has finished initializing, the shown miner's price is
            // refreshed.
            if (showedMinerInfo != null)
            {
                showedMinerUIHandler.RefreshMinerPrice();
            }
        }

        #region IManageableWindow

        public string WindowId => windowId;
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;
        
        public Action<IManageableWindow> OnWindowClose
        {
            get => onWindowClose;
            set => onWindowClose = value;
        }

        public WindowShowState ShowState
        {
            get
            {
                // The window should be shown only when an active miner exists, its popup has not
                // been shown yet, and the next part is ready. Reading this property also arms
                // needRefreshCooldown.
                var showState = PlayFabMinerCtrl.ActiveMinerExist() && !PlayFabMinerCtrl.PopupShowed &&
                                PlayFabMinerCtrl.GetActiveMinerInfo().IsNextPartReady();
                needRefreshCooldown = showState;

                return showState ? WindowShowState.ShouldBeShown : WindowShowState.ShouldBeNotShown;
            }
        }

        #endregion
    }
}
