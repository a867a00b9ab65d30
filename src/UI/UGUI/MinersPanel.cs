/*
 * Lists every miner from catalog "5" for sale, but only when the player has no active miner.
 * Otherwise it shows the no-miners text. Each show or refresh rebuilds the list from scratch, and
 * prices are refreshed again once the purchase module initializes.
 */
using Core.Helpers;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MinersPanel : MonoBehaviour
    {
        [SerializeField] private GameObject minerPrefab;
        [SerializeField] private GameObject minersContainer;
        [SerializeField] private GameObject minersScrollView;
        [SerializeField] private Text noMinersText;

        public void Show()
        {
            minersScrollView.SetActive(true);
            ShowAllAvailableMiners();
        }

        public void Hide()
        {
            minersScrollView.SetActive(false);
            noMinersText.enabled = false;
        }

        public void Refresh()
        {
            ShowAllAvailableMiners();
        }

        private void ShowAllAvailableMiners()
        {
            // Children are destroyed first, so repeated Show or Refresh calls never add duplicate
            // entries.
            minersContainer.DestroyAllChilds();

            if (PlayFabMinerCtrl.ActiveMinerExist())
            {
                noMinersText.enabled = true;
                return;
            }

            noMinersText.enabled = false;

            var catalog = PlayFabCatalogsCtrl.GetCatalog("5");
            foreach (var item in catalog)
            {
                // Only items whose ItemClass is exactly "Miner" get an entry. Every other item in
                // the catalog is skipped.
                if (item.ItemClass != "Miner")
                {
                    continue;
                }

                var minerInfo = GetMinerInfo(item);

                var go = UIHelper.AddChild(minersContainer, minerPrefab);
                var minerUiHandler = go.GetComponent<MinerUIHandler>();
                minerUiHandler.ConfigureMinerUI(minerInfo);
            }
        }

        #region MonoBehaviour

        protected void Awake()
        {
            Network.Purchases.PurchaseModule.OnInitializeCallback += PurchaserOnInitializeCallback;
        }
        
        protected void OnDestroy()
        {
            Network.Purchases.PurchaseModule.OnInitializeCallback -= PurchaserOnInitializeCallback;
        }
        
        #endregion
        
        private void PurchaserOnInitializeCallback()
        {
            // Each child's price is refreshed. Children without a MinerUIHandler are skipped by
            // the null-conditional call.
            foreach (Transform minerTransform in minersContainer.transform)
            {
                minerTransform?.GetComponent<MinerUIHandler>()?.RefreshMinerPrice();
            }
        }
        
        private MinerUIInfo GetMinerInfo(PlayFab.ClientModels.CatalogItem catalogItem)
        {
            // An item with no CustomData gives null, and that null is passed on to
            // ConfigureMinerUI unchanged.
            if (catalogItem == null || catalogItem.CustomData == null)
            {
                return null;
            }

            MinerUIInfo uiInfo = new MinerUIInfo(catalogItem, MinerViewMode.ViewForSale);
            return uiInfo;
        }
    }
}
