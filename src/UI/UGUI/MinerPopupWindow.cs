/*
 * Runs the popup that offers a miner to buy, as a window scheduled by the window manager. The
 * ShowState getter decides eligibility: the player level is high enough, no active miner exists,
 * and the popup has not been shown yet. That read also arms a one-time cooldown refresh for
 * HideWindow. ShowWindow activates the object and builds the miner view, or hides at once when
 * there is nothing to offer. Buying a new miner closes the popup.
 */
using System;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class MinerPopupWindow : MonoBehaviour, IManageableWindow
    {

        [SerializeField] private GameObject minerPrefab;
        [SerializeField] private GameObject minerInfoContainer;

        /// <summary>
        /// The level check is compared with currentLevel + 1 in ShowState.
        /// </summary>
        [SerializeField] private int fromLevelCheck = 3;
        
        [Header("Manageable Window settings")]
        [SerializeField] protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;

        protected Action<IManageableWindow> onWindowClose;
        
        private MinerUIInfo savedMinerUIInfo;
        private MinerUIHandler savedMinerUIHandler;

        private bool needRefreshCooldown;

        public void ShowWindow()
        {
            // The object is activated before the checks below, so an early HideWindow still runs
            // the full close sequence and calls onWindowClose.
            this.gameObject.SetActive(true);
            if (!WindowManager.PopupWindowsInProcessing)
            {
                CurrencyDisplay.EnableAutoCounting(false);
            }

            // An early hide here still calls SetPopupShowed. Once that is recorded, ShowState's
            // PopupShowed check keeps the window from being offered again.
            if (PlayFabMinerCtrl.ActiveMinerExist())
            {
                HideWindow();
                return;
            }

            MinerUIInfo uiMinerInfo = PlayFabMinerCtrl.GetMinerInfoForPopup();
            if (uiMinerInfo == null)
            {
                HideWindow();
                return;
            }
            
            savedMinerUIInfo = uiMinerInfo;
            minerInfoContainer.DestroyAllChilds();
            var go = UIHelper.AddChild(minerInfoContainer, minerPrefab);
            var minerUiHandler = go.GetComponent<MinerUIHandler>();
            // If the prefab has no MinerUIHandler, the view is left unconfigured.
            // savedMinerUIHandler then becomes null, which disables OnMinersInfoRefresh.
            if (minerUiHandler)
            {
                minerUiHandler.ConfigureMinerUI(uiMinerInfo);
                minerUiHandler.SetActionOnCloseMiner(HideWindow);
            }

            savedMinerUIHandler = minerUiHandler;
        }
        
        public void HideWindow()
        {
            if (!WindowManager.PopupWindowsInProcessing)
            {
                CurrencyDisplay.EnableAutoCounting(true);
            }
            if (needRefreshCooldown)
            {
                // The flag comes from the last ShowState read. It is cleared here so that a later
                // hide does not refresh the cooldown again.
                UI.UGUI.Offers.OffersPopupCtrl.RefreshMinerCooldown();
                needRefreshCooldown = false;
            }

            PlayFabMinerCtrl.SetPopupShowed();
            this.gameObject.SetActive(false);
            
            onWindowClose?.Invoke(this);
        }

        private void Awake()
        {
            PlayFabMinerCtrl.OnBuyNewMiner += PurchaserOnOnPurchaseActionCallback;

            PlayFabMinerCtrl.OnMinersInfoRefresh += OnMinersInfoRefresh;
        }

        private void OnMinersInfoRefresh()
        {
            // Refreshes only when a handler exists, and reuses the saved info with the current
            // discount flag.
            if (savedMinerUIHandler != null)
            {
                savedMinerUIInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
                savedMinerUIHandler.ConfigureMinerUI(savedMinerUIInfo);
            }
        }

        private void PurchaserOnOnPurchaseActionCallback()
        {
            HideWindow();
        }
        
        private void OnDestroy()
        {
            PlayFabMinerCtrl.OnBuyNewMiner -= PurchaserOnOnPurchaseActionCallback;

            PlayFabMinerCtrl.OnMinersInfoRefresh -= OnMinersInfoRefresh;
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
                // For example, with fromLevelCheck 3, a currentLevel of 2 passes because 2 + 1 >=
                // 3, while a currentLevel of 1 fails.
                bool playerIsOnLevel = PlayFabUserInfoCtrl.currentLevel + 1 >= fromLevelCheck;
                var activeMinerExist = PlayFabMinerCtrl.ActiveMinerExist();

                var showState = !PlayFabMinerCtrl.PopupShowed && !activeMinerExist;
                showState &= playerIsOnLevel;
                
                // Reading ShowState arms the cooldown refresh whenever it reports ShouldBeShown,
                // whether or not the window is then shown.
                needRefreshCooldown = showState;
                
                return showState ? WindowShowState.ShouldBeShown : WindowShowState.ShouldBeNotShown;
            }
        }

        #endregion
    }
}
