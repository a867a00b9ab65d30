/*
 * Runs a shop screen that lists catalog products in a horizontally snapping scroll grid, grouped
 * into categories, and lets the player buy, craft, wear or remove the centered product. OnEnable
 * opens the default category through OnMenuClick, which hides the previously shown category tree
 * and builds or reactivates product handlers with BasicProductsShow. Those handlers fill the
 * `products` list, and the panel then scrolls to a starting index. After that, Update turns the
 * scroll position into an index, and OnSnapItemEnded makes that product the selected one and calls
 * UpdateButtons. Purchases set WaitForPurchase, which locks scrolling and category changes, and
 * every purchase result ends in CompletePurchase, which clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using static SolleTia.BackEnd.AdsCtrl;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI {
    public class ShopPanel : MonoBehaviour {
        /// <summary>
        /// These strings are compared against ShopCategory.Name, so they must match the category
        /// names configured in shopInfoContainer exactly.
        /// </summary>
        protected const string OFFERS_CATEGORY = "Offers";
        protected const string CLOTHES_CATEGORY = "Wardrobe";
        protected const string PREMIUM_CATEGORY = "Premium";
        protected const string SOFT_CATEGORY = "Details";
        protected const string HARD_CATEGORY = "Money";

        /// <summary>
        /// These properties read the static selectedCategoryName, so every ShopPanel instance,
        /// including subclasses, sees the category that was selected last by any of them.
        /// </summary>
        public static bool OffersCategorySelected {
            get { return selectedCategoryName == OFFERS_CATEGORY; }
        }

        public static bool PremiumsCategorySelected {
            get { return selectedCategoryName == PREMIUM_CATEGORY; }
        }

        public static bool SoftCategorySelected {
            get { return selectedCategoryName == SOFT_CATEGORY; }
        }

        public static bool HardCategorySelected {
            get { return selectedCategoryName == HARD_CATEGORY; }
        }

        /// <summary>
        /// UpdateButtons shows the soft-currency ad object only in the soft category and the
        /// hard-currency ad object only in the hard category.
        /// </summary>
        public GameObject freeSoftAdsButtonObject;
        public GameObject freeHardAdsButtonObject;
        public AdsButton freeSoftAdsButton;
        public AdsButton freeHardAdsButton;

        public GameObject buttonsHolder;
        public GameObject noPremiumAdsWarning;

        public GameObject premiumContentPrefab;
        public GameObject premiumContentHolder;
        public ShopInfoContainer shopInfoContainer;

        public ScrollRectHorizontalWithScrollOnTapContent scroll;
        public GameObject grid;

        public Text btnBuyPriceLabel;
        public GameObject btnBuy;
        public GameObject btnGetInfo;
        public GameObject btnTakeOn;
        public GameObject btnTakeOff;

        public GameObject progressionSprite;
        public Text title;
        /// <summary>
        /// This category is reopened on every OnEnable. The default "Money" is the same string as
        /// HARD_CATEGORY.
        /// </summary>
        public string defaultCategoryName = "Money";

        /// <summary>
        /// Maps the handler type string stored in a catalog item's custom data to the prefab that
        /// is instantiated for it. When several entries share a type, the first entry wins.
        /// </summary>
        public List<TypedPrefab> tagedPrefabs = new List<TypedPrefab>();

        /// <summary>
        /// This is the scroll index used when GetCurrentHatSctollPosition finds no equipped
        /// clothing. OnMenuClick clamps it to the range of `products`, so 1 with a single product
        /// becomes 0.
        /// </summary>
        public int firstIndex = 1;

        /// <summary>
        /// This fade length is passed to SelectCloth only for clothes categories. Other categories
        /// deselect clothes instantly, with a duration of 0.
        /// </summary>
        public float clothesFadeDuration = 0.07f;


        [Space] 
        public List<ShopProductUIHandler> products = new List<ShopProductUIHandler>();

        /// <summary>
        /// The starting value of -1 matches no real index, so the first Update always fires
        /// OnSnapItemEnded.
        /// </summary>
        protected int lastIndex = -1;

        /// <summary>
        /// UpdateButtons reads this backing field directly, because going through the
        /// WaitForPurchase setter would call UpdateButtons again.
        /// </summary>
        protected bool _waitForPurchase;

        protected ShopProductUIHandler selectedProduct;
        protected static string selectedCategoryName;
        protected ShopCategory selectedCategory;

        /// <summary>
        /// Every category whose handlers are currently visible, including parent categories and the
        /// first subcategory. HideCurrentCategoriesTree hides all of them and empties this list.
        /// </summary>
        protected List<ShopCategory> _showedCategories = new List<ShopCategory>();
        protected UI.UGUI.Offers.OffersPanel offersPanel;
        protected PremiumInfoPanel premiumPanel;

        [SerializeField]
        protected UI.UGUI.Offers.OffersPopupPanel offersPopupPanel;

        [SerializeField]
        protected LobbyPlayerModelController lobbyPlayerModelController;

        /// <summary>
        /// A static hook: invoking it with true or false sets WaitForPurchase on every subscribed
        /// panel at once.
        /// </summary>
        public static Action<bool> WaitForPurchaseStatusChanged;

        /// <summary>
        /// The premium panel and the ad buttons are wired here, before the first OnEnable runs.
        /// Each category receives the full top-level list in its Init call.
        /// </summary>
        protected virtual void Awake() {
            offersPanel = GetComponent<UI.UGUI.Offers.OffersPanel>();

            if (offersPanel == null) {
                Debug.LogError("What's wrong with offers panel!");
            }

            UI.UGUI.Offers.OffersPanel.OnWaitForBuyOfferStatusChanged += OnWaitForBuyOfferStatusChanged;

            InitializePremiumPanel();
            InitializeAdsButtons();

            foreach (var category in shopInfoContainer.categories) {
                category.Init(shopInfoContainer.categories);
            }

            WaitForPurchaseStatusChanged += OnWaitForPurchaseStatusChanged;
        }

        private void OnWaitForPurchaseStatusChanged(bool value) {
            WaitForPurchase = value;
        }

        protected void InitializePremiumPanel() {
            // Clears the holder first so that only one premium panel instance exists under it. The
            // new panel starts hidden.
            premiumContentHolder.DestroyAllChilds();
            var rewardsPanel = UIHelper.AddChild(premiumContentHolder, premiumContentPrefab);
            premiumPanel = rewardsPanel.GetComponent<PremiumInfoPanel>();
            InitializeAdsPremiumButton(premiumPanel.PremiumAdsButton);
            premiumPanel.Hide();

            if (premiumPanel == null) {
                Debug.LogError("What's wrong with premiums panel!");
            }
        }

        protected void InitializeAdsButtons() {
            // Both buttons get the same pair of handlers, which switch CurrencyDisplay auto
            // counting on and off.
            freeSoftAdsButton.InitializeAdsButton(AdsType.GetSoftCurrencyAds, EnableCurrencyAutoCounter, DisableCurrencyAutoCounter);
            freeHardAdsButton.InitializeAdsButton(AdsType.GetHardCurrencyAds, EnableCurrencyAutoCounter, DisableCurrencyAutoCounter);
        }

        /// <summary>
        /// The bool result is ignored, so auto counting is re-enabled whether or not the ad
        /// succeeded.
        /// </summary>
        void EnableCurrencyAutoCounter(bool res) {
            CurrencyDisplay.EnableAutoCounting(true);
        }

        void DisableCurrencyAutoCounter() {
            CurrencyDisplay.EnableAutoCounting(false);
        }

        /// <summary>
        /// The premium-prolong ad button is only allowed when PremiumProlongAdsCondition reports
        /// that the user already has premium. Its click handler shows a warning when that check
        /// last failed.
        /// </summary>
        protected void InitializeAdsPremiumButton(AdsButton premiumAdsButton) {
            premiumAdsButton.InitializeAdsButton(AdsType.PremiumProlongAds, null, OnPremiumAdsButtonClick);
            premiumAdsButton.AddConditionForButton(PremiumProlongAdsCondition);
        }

        protected void OnWaitForBuyOfferStatusChanged(bool status) {
            WaitForPurchase = status;
        }

        protected void Start() {
            // These subscriptions are removed in Restart, which OnDestroy calls, so the handlers
            // stay attached while the panel is merely disabled.
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabLoginCtrl.onLogOut += OnLogoutClearItems;
        }

        protected void Restart() {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabLoginCtrl.onLogOut -= OnLogoutClearItems;
        }

        protected void Update() {
            // An open offers popup is closed on every frame while this panel is active.
            if (offersPopupPanel.IsOpened) {
                offersPopupPanel.HideWindow();
            }

            // The offers and premium views hide the scroll grid, so snapping to products does not
            // apply to them.
            if (OffersCategorySelected || PremiumsCategorySelected) {
                return;
            }

            float currentSnapValue = scroll.horizontalNormalizedPosition;

            // Maps the normalized position from 0 to 1 onto the range of product indices. With 5
            // products and a position of 0.6, Lerp(0, 4, 0.6) gives 2.4, which rounds to index 2.
            int index = Mathf.RoundToInt(Mathf.Lerp(0, products.Count - 1, currentSnapValue));
            if (index != lastIndex) {
                lastIndex = index;
                OnSnapItemEnded(index);
            }
        }

        /// <summary>
        /// Resolves the index against the grid's active children only, so hidden handlers from
        /// other categories are skipped. UpdateButtons still runs when the same product is snapped
        /// again.
        /// </summary>
        protected void OnSnapItemEnded(int index, bool force = false) {
            var product = grid.transform.GetActiveChildGameObjectByIndex(index).GetComponent<ShopProductUIHandler>();
            
            if (product == null) {
                return;
            }
            
            if (selectedProduct != product) {
                // Clothes categories fade the previous outfit out and the new one in. The `force`
                // flag comes from ScrollToProduct when the selection is direct.
                if ((selectedCategory != null) && selectedCategory.ClothesCategory) {
                    if (selectedProduct != null) {
                        selectedProduct.SelectCloth(false, force, clothesFadeDuration);
                    }

                    product.SelectCloth(true, force, clothesFadeDuration);
                }
                else {
                    // Outside clothes categories, the old product loses its Selected flag and any
                    // worn preview is removed instantly.
                    if (selectedProduct != null) {
                        selectedProduct.Selected = false;
                        selectedProduct.SelectCloth(false, true, 0);
                    }

                    product.Selected = true;
                }

                selectedProduct = product;
                product.Refresh();

                TryUpdatePlayerModel(selectedCategory, selectedProduct);
            }

            UpdateButtons();
        }

        /// <summary>
        /// This hook is empty here. Subclasses override it to react when the selected product
        /// changes.
        /// </summary>
        protected virtual void TryUpdatePlayerModel(ShopCategory category, ShopProductUIHandler product) {
        }

        /// <summary>
        /// Unsubscribes from every static event and destroys all created handlers, so a destroyed
        /// panel receives no further callbacks.
        /// </summary>
        protected virtual void OnDestroy() {
            Restart();
            UI.UGUI.Offers.OffersPanel.OnWaitForBuyOfferStatusChanged -= OnWaitForBuyOfferStatusChanged;
            WaitForPurchaseStatusChanged -= OnWaitForPurchaseStatusChanged;
            OnLogoutClearItems();
        }

        protected virtual void OnEnable() {
            UIPanelsHandler.RegisterPanel(HandledPanel.Shop, true);
            // Only panels that are not ShopClothesPanel hide the non-shop objects and turn the
            // match buttons on.
            if (!(this is ShopClothesPanel)) {
                MatchGamePanel.NotShopObjectsEnabled = false;
                MatchGamePanel.MatchButtonsActive = true;
            }
            // If catalog "5" is empty, a refresh of all catalogs is requested. This catalog is one
            // of the two that BasicProductsShow builds products from.
            if (PlayFabCatalogsCtrl.GetCatalog("5").Count <= 0) {
                Debug.LogError("Wtf, catalogs number are null!!!???");
                PlayFabCatalogsCtrl.UpdateAllCatalogs(null, null);
            }
            // WaitForPurchase is cleared before opening the default category, because OnMenuClick
            // does nothing while a purchase is pending.
            WaitForPurchase = false;
            OnMenuClickByName(defaultCategoryName);
            // OnMenuClick on its own would build the offers category as a product grid. When the
            // default is offers, OnClickOffers switches to the offers panel instead.
            if (OffersCategorySelected) {
                OnClickOffers();
            }
            PurchaseModule.OnInitializeCallback += OnInitializePurchaser;
            // Results of real-money tickets of type Shop are delivered to the BuyCallBack overload
            // that takes BuyedItem lists, for as long as the panel stays enabled.
            SmartPurchasableItemManager.StartPurchaseCoroutine(PurchaseTicket.TicketType.Shop,BuyCallBack);
            CurrencyDisplay.ActiveteBuyCurrencyButtons(false);
        }

        /// <summary>
        /// Undoes the registrations made in OnEnable and stops the Shop ticket coroutine.
        /// </summary>
        protected virtual void OnDisable() {
            UIPanelsHandler.RegisterPanel(HandledPanel.Shop, false);
            if (!(this is ShopClothesPanel)) {
                MatchGamePanel.NotShopObjectsEnabled = true;
            }

            CurrencyDisplay.ActiveteBuyCurrencyButtons(true);
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaser;

            SmartPurchasableItemManager.StopPurchaseCoroutine(PurchaseTicket.TicketType.Shop);
        }

        /// <summary>
        /// Leaving is blocked while a purchase or craft is pending. The equipped clothes are saved
        /// before the panel is popped.
        /// </summary>
        public void OnBack() {
            if (WaitForPurchase)
                return;
            PlayFabClothesCtrl.SaveClothes();
            WindowManager.PopCurrentPanel();
        }

        /// <summary>
        /// Finds the selected product in its catalog by ItemId and uses the first match only. If no
        /// item matches, nothing happens and WaitForPurchase stays unchanged.
        /// </summary>
        public void OnBuy() {
            if (selectedProduct == null) {
                return;
            }

            var catalog = PlayFabCatalogsCtrl.GetCatalog(selectedProduct.catalogId);
            foreach (var item in catalog) {
                if (item.ItemId == selectedProduct.productId) {
                    WaitForPurchase = true;

                    // Real-money items go through a Shop purchase ticket, and their result returns
                    // through the coroutine started in OnEnable.
                    if (PurchaseModule.IsPurchasableItem(item.ItemId)) {
                        SmartPurchasableItemManager.CreateBuyTicket(item.ItemId, PurchaseTicket.TicketType.Shop);
                    }
                    else if ((int)selectedProduct.ProductPrice > PlayFabUserInfoCtrl.GetCurrency(selectedProduct.ProductCurrencyName)) {
                        WindowManager.PopCurrentPanel();
                        NotificationViewManager.ShowInsufficientFundsWindow((int)selectedProduct.ProductPrice - PlayFabUserInfoCtrl.GetCurrency(selectedProduct.ProductCurrencyName), InsufficientFundsWindowType.Money, null, null);
                        WaitForPurchase = false;
                    }
                    else if (selectedProduct.IsCollectibleItem()) {
                        // Collectible items are bought with an explicit currency and price. All
                        // other items use the catalog item directly. Both routes finish in the
                        // ItemInstance BuyCallBack.
                        PlayFabPurchaseCtrl.PurchaseCollectableItem(item.ItemId,
                                                                    item.CatalogVersion,
                                                                    selectedProduct.ProductCurrencyName,
                                                                    (int)selectedProduct.ProductPrice, BuyCallBack);
                    }
                    else {
                        PlayFabPurchaseCtrl.PurchaseItem(item, BuyCallBack);
                    }
                    return;
                }
            }
        }
        
        /// <summary>
        /// Clears the pending state first. On success, it opens the bought-item info for the first
        /// item whose catalog entry can be resolved, either carried with the item or looked up by
        /// ItemId. Currency auto counting is switched off only when no info panel was opened.
        /// </summary>
        protected void BuyCallBack(bool result, List<SmartPurchasableItemManager.BuyedItem> items, PlayFabError error = null) {
            CompletePurchase(error);
            bool openedOffer = false;
            if (result) {
                foreach (var item in items) {
                    var catalogItem = item.CatalogItem ?? PlayFabCatalogsCtrl.FindCatalogItem(item.ItemId);
                    if (catalogItem != null) {
                        UI.UGUI.Offers.OfferBoughtInfoPanel.ShowBoughtItemInfo(catalogItem.ItemId);
                        openedOffer = true;
                        break;
                    }
                }
            }

            if (!openedOffer)
                CurrencyDisplay.EnableAutoCounting(false);
        }

        /// <summary>
        /// PlayFab purchases made from OnBuy end here. Only the shared completion steps run.
        /// </summary>
        protected void BuyCallBack(bool result, List<ItemInstance> items, PlayFabError error = null) {
            CompletePurchase(error);
        }

        /// <summary>
        /// Every purchase path ends here. It unlocks the panel, refreshes the selected product's
        /// state and rebuilds the buttons. On an InsufficientFunds error it shows the funds window
        /// with an amount of 0.
        /// </summary>
        protected void CompletePurchase(PlayFabError error = null) {
            WaitForPurchase = false;

            if (selectedProduct != null) {
                selectedProduct.Refresh();
            }

            UpdateButtons();
            
            if (error != null && error.Error == PlayFabErrorCode.InsufficientFunds) {
                NotificationViewManager.ShowInsufficientFundsWindow(0, InsufficientFundsWindowType.Money, null, null);
            }
        }

        /// <summary>
        /// Crafting is offered only for collected or clothes products that hold a parts item. The
        /// panel waits until CreateCallBack clears WaitForPurchase.
        /// </summary>
        public void OnCreate() {
            if (selectedProduct is ShopCollectedProductUIHandler) {
                var collectedProduct = (ShopCollectedProductUIHandler)selectedProduct;
                if (collectedProduct.PartsItem != null) {
                    PlayFabClothesCtrl.CreateItem(collectedProduct.PartsItem.ItemInstanceId, CreateCallBack);
                    WaitForPurchase = true;
                }
            }
            else if (selectedProduct is ShopClothesUIHandler) {
                var clothesProduct = (ShopClothesUIHandler)selectedProduct;
                if (clothesProduct.PartsItem != null) {
                    PlayFabClothesCtrl.CreateItem(clothesProduct.PartsItem.ItemInstanceId, CreateCallBack);
                    WaitForPurchase = true;
                }
            }
        }

        /// <summary>
        /// Refreshes the selected product so that its new state, for example after crafting,
        /// decides which button UpdateButtons shows.
        /// </summary>
        protected void CreateCallBack(bool result) {
            WaitForPurchase = false;
            if (selectedProduct != null) {
                selectedProduct.Refresh();
            }

            UpdateButtons();
        }

        public void OnTakeOn() {
            if (selectedProduct is ShopClothesUIHandler) {
                var clothesProduct = (ShopClothesUIHandler)selectedProduct;

                // Equipping happens only when the product is in the ReadyForTakeOn state. In every
                // case the product and buttons are then refreshed.
                if (clothesProduct.State == ShopClothesUIHandler.ClothesState.ReadyForTakeOn) {
                    PlayFabClothesCtrl.TakeOn(clothesProduct.productId);
                }
            }

            if (selectedProduct != null) {
                selectedProduct.Refresh();
            }
            UpdateButtons();
        }

        public void OnTakeOff() {
            // Any clothes product is sent to TakeOff without a state check.
            if (selectedProduct is ShopClothesUIHandler) {
                PlayFabClothesCtrl.TakeOff(selectedProduct.productId);
            }

            if (selectedProduct != null) {
                selectedProduct.Refresh();
            }
            UpdateButtons();
        }

        /// <summary>
        /// Setting this value rebuilds the buttons and disables scrolling while it is true, so the
        /// selected product cannot change during a pending purchase.
        /// </summary>
        protected bool WaitForPurchase {
            get { return _waitForPurchase; }
            set {
                _waitForPurchase = value;
                UpdateButtons();
                scroll.enabled = !_waitForPurchase;
            }
        }

        protected void OnClickProduct(ShopProductUIHandler handler) {
            // A tap does not scroll in currency, offers or premium categories. In the other
            // categories, the tapped product is scrolled to and selected.
            if (SoftCategorySelected ||
                HardCategorySelected ||
                OffersCategorySelected ||
                PremiumsCategorySelected) {
                return;
            }

            var index = grid.transform.GetActiveChildElementIndex(handler.gameObject);
            ScrollToProduct(index);
        }

        /// <summary>
        /// Selects the product immediately with force set, instead of waiting for Update to notice
        /// the new scroll position.
        /// </summary>
        protected void ScrollToProduct(int activeChildIndex) {
            scroll.ScrollTo(activeChildIndex);
            OnSnapItemEnded(activeChildIndex, true);   
        }

        protected void SelectCategory(ShopCategory cat) {
            if (cat != null) {
                OnMenuClick(cat.Button);
            }
        }

        /// <summary>
        /// Searches the whole category tree by name, top-level categories and their subcategories
        /// recursively.
        /// </summary>
        public void OnMenuClickByName(string categoryName) {
            var cat = GetCategory(categoryName, shopInfoContainer.categories);

            if (cat != null) {
                OnMenuClick(cat.Button);
            }
        }

        /// <summary>
        /// Shows the offers panel in place of the grid. The static category name is set so that the
        /// Offers property is true, all shown categories are hidden, and the scroll is deactivated.
        /// The offers category is recorded as shown, but no product handlers are built for it.
        /// </summary>
        public void OnClickOffers() {
            var cat = GetCategory(OFFERS_CATEGORY, shopInfoContainer.categories);

            if (cat == null || WaitForPurchase) {
                return;
            }

            selectedCategoryName = cat.Name;
            selectedCategory = cat;

            ShowSelectedCategoryButtons(cat);

            HideCurrentCategoriesTree();

            if (cat.ButtonSelector != null) {
                cat.ButtonSelector.Active = true;
            }

            scroll.SetGameObjectActiveSafe(false);

            if (!_showedCategories.Contains(cat)) {
                _showedCategories.Add(cat);
            }

            UpdateButtons();

            premiumPanel.Hide();
            offersPanel.Show();
            offersPanel.ShowedOffers();
        }

        /// <summary>
        /// Works the same way as OnClickOffers, but it shows the premium panel and hides the offers
        /// panel.
        /// </summary>
        public void OnClickPremiums() {
            var cat = GetCategory(PREMIUM_CATEGORY, shopInfoContainer.categories);

            if (cat == null || WaitForPurchase) {
                return;
            }

            selectedCategoryName = cat.Name;
            selectedCategory = cat;

            ShowSelectedCategoryButtons(cat);

            HideCurrentCategoriesTree();

            if (cat.ButtonSelector != null) {
                cat.ButtonSelector.Active = true;
            }

            scroll.SetGameObjectActiveSafe(false);

            if (!_showedCategories.Contains(cat)) {
                _showedCategories.Add(cat);
            }

            UpdateButtons();

            offersPanel.Hide();
            premiumPanel.ShowPremiumPanel();
        }
        
        /// <summary>
        /// Shows the localized description of the product's item provider in a notification window,
        /// using the daily-reward close text for its button.
        /// </summary>
        public void OnGeted() {
            if (!selectedProduct.ItemProvider.HasValue) {
                return;
            }
            
            string key = selectedProduct.ItemProvider.Value.GetLocalizationDescription();        
            string button = Localization.Get("daily_reward_close", true);
            NotificationViewManager.ShowRedirectToLinkSettingsWindow(Localization.Get(key, true), null, button);
        }

        /// <summary>
        /// The category is found by its menu button anywhere in the tree. Nothing happens while a
        /// purchase is pending.
        /// </summary>
        public void OnMenuClick(GameObject btn) {
            var cat = GetCategory(btn, shopInfoContainer.categories);

            if (cat == null) {
                return;
            }

            if (WaitForPurchase) {
                return;
            }


            if (offersPanel) {
                offersPanel.Hide();
            }

            if (premiumPanel) {
                premiumPanel.Hide();
            }

            // The order matters here: the old tree is hidden and `products` emptied first. Then
            // the parent categories, the category itself and its first subcategory are shown, each
            // adding its handlers back to `products`.
            selectedCategoryName = cat.Name;
            selectedCategory = cat;

            ShowSelectedCategoryButtons(cat);

            HideCurrentCategoriesTree();
            ShowNewCategoriesTree(cat);

            scroll.SetGameObjectActiveSafe(true);
            BasicProductsShow(cat);

            if (!_showedCategories.Contains(cat)) {
                _showedCategories.Add(cat);
            }

            ShowFirstSubCategory(cat);
            ShowAvailableSubCategories(cat);
            // This button is remembered so that UpdateButtons can find the active category again.
            _currentMenuBtn = btn;

            UpdateButtons();

            // Every handler in the shown categories is reactivated and refreshed, including the
            // handlers of parents and the subcategory.
            foreach (var categoryHandler in _showedCategories) {
                foreach (var shopUIHandler in categoryHandler.Handlers) {
                    shopUIHandler.gameObject.SetActive(true);
                    shopUIHandler.Refresh();
                }
            }

            

            // Worn clothing decides the start index in the Wardrobe category, and firstIndex is
            // used otherwise. The value is clamped, so index 3 with 2 products becomes 1. With no
            // products, the selection is cleared.
            var index = GetCurrentHatSctollPosition(cat);
            if (products != null && products.Count > 0) {
                ScrollToProduct(Mathf.Clamp(index, 0, products.Count - 1));
            }
            else {
                selectedProduct = null;
            }
        }

        /// <summary>
        /// Goes through the equipped clothes in EquipmentManager order and returns the active-child
        /// index of the first grid child whose productId matches. Categories other than Wardrobe
        /// always return firstIndex.
        /// </summary>
        protected int GetCurrentHatSctollPosition(ShopCategory currentCategory) {
            if (currentCategory.Name == CLOTHES_CATEGORY) {
                var clothes = EquipmentManager.Clothes;
                foreach (var clothesId in clothes) {
                    foreach (Transform childForeachVariable in grid.transform) {
                        ShopProductUIHandler item = childForeachVariable.GetComponent<ShopProductUIHandler>();
                        if (item == null)
                            continue;

                        if (item.productId == clothesId) {
                            return grid.transform.GetActiveChildElementIndex(item.gameObject);
                        }
                    }
                }
            }

            return firstIndex;
        }

        /// <summary>
        /// Categories in a group show only the selector buttons of their own group. A category with
        /// the None group leaves every selector unchanged. Only top-level categories are checked.
        /// </summary>
        protected void ShowSelectedCategoryButtons(ShopCategory category) {
            var selectGroup = category.ShopGroup;

            if (selectGroup == ShopGroup.None) {
                return;
            }

            foreach (var category1 in shopInfoContainer.categories) {
                if (category1.ShopGroup != ShopGroup.None) {
                    category1.ButtonSelector.Show = category1.ShopGroup == selectGroup;
                }
            }
        }

        /// <summary>
        /// This hook is empty here and is meant for subclasses.
        /// </summary>
        protected virtual void ShowAvailableSubCategories(ShopCategory newCat) {            
        }

        /// <summary>
        /// Only the first subcategory is built and shown. The rest stay hidden until they are
        /// selected.
        /// </summary>
        protected void ShowFirstSubCategory(ShopCategory newCat) {
            if (newCat.SubCategories.Count > 0) {
                BasicProductsShow(newCat.SubCategories[0]);
                if (!_showedCategories.Contains(newCat.SubCategories[0])) {
                    _showedCategories.Add(newCat.SubCategories[0]);
                }
            }
        }

        protected void ShowNewCategoriesTree(ShopCategory newCat) {
            foreach (var parentCategory in newCat.ParentCategories) {
                BasicProductsShow(parentCategory);
                if (!_showedCategories.Contains(parentCategory)) {
                    _showedCategories.Add(parentCategory);
                }
            }
        }

        /// <summary>
        /// Hides the handlers of every tracked category and removes them from `products`, then
        /// forgets the whole tree.
        /// </summary>
        protected void HideCurrentCategoriesTree() {
            foreach (var showedCategory in _showedCategories) {
                BasicProductsHide(showedCategory);
            }

            _showedCategories.Clear();
        }

        /// <summary>
        /// Depth-first search: a category is checked before its subcategories, and the first match
        /// is returned. If nothing matches, the result is null.
        /// </summary>
        protected ShopCategory GetCategory(GameObject btn, List<ShopCategory> inCategories) {
            foreach (var category in inCategories) {
                if (category.Button == btn) {
                    return category;
                }

                var result = GetCategory(btn, category.SubCategories);

                if (result != null) {
                    return result;
                }
            }

            return null;
        }

        protected ShopCategory GetCategory(string catName, List<ShopCategory> inCategories) {
            foreach (var category in inCategories) {
                if (category.Name == catName) {
                    return category;
                }

                var result = GetCategory(catName, category.SubCategories);

                if (result != null) {
                    return result;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Once the purchaser is ready, real-money availability can change, so products and buttons
        /// are refreshed the same way as after an inventory update.
        /// </summary>
        protected void OnInitializePurchaser() {
            OnUpdateInventory();
        }

        /// <summary>
        /// Exceptions are logged rather than thrown, so a failure here does not stop the event that
        /// invoked this handler.
        /// </summary>
        protected void OnUpdateInventory() {
            try {
                if (selectedProduct != null) {
                    selectedProduct.Refresh();
                }
                UpdateButtons();

                foreach (var product in products) {
                    product.Refresh();
                }
            }
            catch (Exception e) {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// After logout, the selection and `products` are cleared. Handler objects are destroyed
        /// for the top-level categories and their direct subcategories, and the next
        /// BasicProductsShow rebuilds them because their handler lists are empty.
        /// </summary>
        protected void OnLogoutClearItems() {
            selectedProduct = null;
            products.Clear();

            foreach (var cat in shopInfoContainer.categories) {
                foreach (var subCat in cat.SubCategories) {
                    DestroyShopHandlerInCategory(subCat);
                }

                DestroyShopHandlerInCategory(cat);
            }
        }

        protected void DestroyShopHandlerInCategory(ShopCategory category) {
            foreach (var uiHandler in category.Handlers) {
                // Unity's overloaded null check skips handlers whose objects were already
                // destroyed.
                if (uiHandler != null && uiHandler.gameObject != null) {
                    Destroy(uiHandler.gameObject);
                }
            }

            category.Handlers.Clear();
        }
        

        /// <summary>
        /// The warning appears only if the button's last condition check failed, meaning the user
        /// had no premium.
        /// </summary>
        protected void OnPremiumAdsButtonClick() {
            if (premiumPanel != null && !premiumPanel.PremiumAdsButton.LastConditionCheckResult) {
                noPremiumAdsWarning.SetActive(true);
            }
        }

        protected bool PremiumProlongAdsCondition() {
            return PlayFabPremiumCtrl.UserHasPremium();
        }

        /// <summary>
        /// All four action buttons are hidden first, then at most one is shown for the selected
        /// product. The ad objects are moved to the first sibling position.
        /// </summary>
        protected void UpdateButtons() {
            var isPremiumCatalog = OffersCategorySelected ||
                                   PremiumsCategorySelected;

            btnBuy.SetActiveSafe(false);
            btnGetInfo.SetActiveSafe(false);
            btnTakeOn.SetActiveSafe(false);
            btnTakeOff.SetActiveSafe(false);

            if (freeSoftAdsButtonObject != null) {
                freeSoftAdsButtonObject.SetActive(SoftCategorySelected);
                freeSoftAdsButtonObject.transform.SetSiblingIndex(0);
            }

            if (freeHardAdsButtonObject != null) {
                freeHardAdsButtonObject.SetActive(HardCategorySelected);
                freeHardAdsButtonObject.transform.SetSiblingIndex(0);
            }

            // The progress sprite shows only during a purchase outside the offers and premium
            // views, because those views have no product grid.
            progressionSprite.SetActiveSafe(_waitForPurchase && !isPremiumCatalog);

            ConfigureTitle();

            // While waiting, or in offers or premium, no action button is shown and the price
            // label keeps its old text.
            if (_waitForPurchase || isPremiumCatalog) {
                return;
            }
            

            if (selectedProduct != null) {
                var clothesProduct = selectedProduct as ShopClothesUIHandler;
                if (clothesProduct != null) {
                    switch (clothesProduct.State) {
                        case ShopClothesUIHandler.ClothesState.ReadyForBye:
                            btnBuy.SetActiveSafe(!_waitForPurchase && products != null);
                            break;
                        case ShopClothesUIHandler.ClothesState.ReadyForTakeOn:
                            btnTakeOn.SetActiveSafe(true);
                            break;
                        case ShopClothesUIHandler.ClothesState.ReadyForTakeOff:
                            btnTakeOff.SetActiveSafe(true);
                            break;
                        // Exclusive clothes cannot be bought. They show an info button, which
                        // leads to OnGeted.
                        case ShopClothesUIHandler.ClothesState.Exclusive:
                            btnGetInfo.SetActiveSafe(true);
                            break;
                    }

                }
                else if (selectedProduct is ShopCollectedProductUIHandler) {
                    switch (((ShopCollectedProductUIHandler)selectedProduct).State) {
                        // The ReadyForCreate state deliberately shows no button here.
                        case ShopCollectedProductUIHandler.ShopState.ReadyForCreate:
                            break;
                        case ShopCollectedProductUIHandler.ShopState.ReadyForBye:
                            btnBuy.SetActiveSafe(!_waitForPurchase && products != null);
                            break;
                    }
                }
                else {
                    // Exclusive and default items never show a buy button.
                    bool btnBuyActive = !_waitForPurchase &&
                                         products != null &&
                                         !selectedProduct.exclusiveItem &&
                                         !selectedProduct.defaultItem;

                    var cat = GetCategory(_currentMenuBtn, shopInfoContainer.categories);

                    // If no category matches the remembered menu button, the method returns before
                    // the price label is updated.
                    if (cat == null)
                        return;

                    // The value is null when the catalog item or its tags are missing, and null
                    // counts as not purchasable. Items tagged "purchasable" also need the
                    // purchaser to be ready before they can be bought.
                    var isPurcheasable = PlayFabCatalogsCtrl.GetCatalogItem(selectedProduct.catalogId, selectedProduct.productId)?.Tags?.Contains("purchasable");

                    if (isPurcheasable == true) {
                        btnBuyActive &= PurchaseModule.IsPurchaserReady;
                    }

                    btnBuy.SetActiveSafe(btnBuyActive);
                }

                // The price is shown divided by DividePriceTo. For example, a price of 199 with a
                // divisor of 100 shows "1.99".
                btnBuyPriceLabel.text = ((float)selectedProduct.ProductPrice /
                                         selectedProduct.DividePriceTo).ToString();
            }
        }

        /// <summary>
        /// A category's handlers are built only once, while its Handlers list is empty. They come
        /// first from the "chests" and "5" catalogs for each display tag, then from static prefabs
        /// that are not removed and are available without a catalog item.
        /// </summary>
        protected void BasicProductsShow(ShopCategory category) {
            if (category.Handlers.Count <= 0) {
                foreach (var tag in category.DisplayItemsWithTags) {
                    ShowProductsForCatalog(category, tag, PlayFabCatalogsCtrl.GetCatalog("chests"));
                    ShowProductsForCatalog(category, tag, PlayFabCatalogsCtrl.GetCatalog("5"));
                }

                foreach (var prefab in category.Prefabs) {
                    var handler = prefab.GetComponent<ShopProductUIHandler>();
                    if (handler.IsRemoved == false &&
                        handler.IsAvailable(null)) {
                        var newItem = UIHelper.AddChild(grid, prefab).GetComponent<ShopProductUIHandler>();

                        category.Handlers.Add(newItem);
                        newItem.onClick += OnClickProduct;
                    }
                }
            }

            foreach (var shopProductUIHandler in category.Handlers) {
                shopProductUIHandler.gameObject.SetActive(true);
                shopProductUIHandler.Refresh();
            }

            // Handlers are added to `products` only once, even when the same category is shown
            // again.
            foreach (var sh in category.Handlers) {
                if (!products.Contains(sh)) {
                    products.Add(sh);
                }
            }

            foreach (var so in category.SpecialObjects) {
                var uniqueItem = so.handlerType;
                // A special object is shown when it has no handler type, when it is unique to the
                // current character, or when it is not a unique item at all.
                bool activeObj = string.IsNullOrEmpty(uniqueItem) ||
                                  UniqueItemsManager.IsUniqueItemForCurrentCharacter(uniqueItem) ||
                                  !UniqueItemsManager.IsUniqueItem(uniqueItem);
                so.prefab.SetActive(activeObj);
            }

            // The player model and the price label are visible only for clothes categories.
            lobbyPlayerModelController.SetGameObjectActiveSafe(category.ClothesCategory);
            btnBuyPriceLabel.SetGameObjectActiveSafe(category.ClothesCategory);

            if (category.ButtonSelector != null) {
                category.ButtonSelector.Active = true;
            }
            
            RepositeHandlersByAvaileability(category);
            // `products` is re-sorted by local x position, so a list index matches the snap index
            // computed in Update.
            products.Sort((x, y) => {
                Vector3 localPosition = x.transform.localPosition;
                return localPosition.x.CompareTo(y.transform.localPosition.x);
            } );
        }

        /// <summary>
        /// Moves handlers with new items to the front while keeping the original order otherwise.
        /// When exactly one handler is new and others exist, it is swapped into second place. For
        /// example, A, B (new), C becomes B, A, C, and then A, B, C. Every handler's new mark is
        /// then removed.
        /// </summary>
        public void RepositeHandlersByAvaileability(ShopCategory category)
        {
            var bestAvailability = false;
            var bestNewItems = category.Handlers.Where(e => PanelsNotificationsHandler.HasNewItem(e.productId)).ToList();

            if (bestNewItems.Count == 1)
                bestAvailability = true;

            bestNewItems.AddRange(category.Handlers.Where(e => !PanelsNotificationsHandler.HasNewItem(e.productId)).ToList());

            if (bestNewItems.Count > 1 && bestAvailability)
            {
                var firstElement = bestNewItems[0];
                bestNewItems[0] = bestNewItems[1];
                bestNewItems[1] = firstElement;
            }

            category.Handlers = bestNewItems;

            for (int i = 0; i < category.Handlers.Count; i++)
                PanelsNotificationsHandler.RemoveItem(category.Handlers[i].productId);

            grid.SortChilds();
        }

        /// <summary>
        /// Each catalog item is checked in order: it needs the tag, a valid platform and a mapped
        /// prefab. Errors are caught per item, so one bad item does not stop the rest.
        /// </summary>
        protected void ShowProductsForCatalog(ShopCategory category, string tag,
                                               List<CatalogItem> catalogItems) {
            foreach (var ci in catalogItems) {
                try {
                    if (ci.Tags == null || !ci.Tags.Contains(tag)) {
                        continue;
                    }

                    if (!ShopProductUIHandler.IsValideItemByPlatform(ci)) {
                        continue;
                    }

                    var prefab = GetPrefabForCatalogItem(ci);
                    if (prefab == null) {
                        continue;
                    }

                    // The handler is added to the grid before its availability is checked. When it
                    // is unavailable, it is hidden and destroyed and never tracked in a category.
                    var handler = UIHelper.AddChild(grid, prefab).GetComponent<ShopProductUIHandler>();

                    if (!handler.IsAvailable(ci)) {
                        handler.gameObject.SetActive(false);
                        Destroy(handler.gameObject);
                        continue;
                    }

                    // The catalog identifiers are copied onto the handler, because OnBuy and
                    // UpdateButtons look the item up again through them.
                    handler.productId = ci.ItemId;
                    handler.catalogId = ci.CatalogVersion;
                    category.Handlers.Add(handler);
                    handler.onClick += OnClickProduct;
                }
                catch (Exception exception) {
                    Debug.LogError("SHOP DISPLAY ERROR: " + ci + " || " + exception);
                }
            }
        }

        /// <summary>
        /// Handlers are only deactivated and dropped from `products`, not destroyed, so
        /// BasicProductsShow can reuse them later.
        /// </summary>
        protected void BasicProductsHide(ShopCategory category) {
            foreach (var shopProductUIHandler in category.Handlers) {
                shopProductUIHandler.gameObject.SetActive(false);
            }

            foreach (var so in category.SpecialObjects) {
                so.prefab.SetActive(false);
            }

            foreach (var sh in category.Handlers) {
                products.Remove(sh);
            }

            if (category.ButtonSelector != null) {
                category.ButtonSelector.Active = false;
            }

        }

        /// <summary>
        /// Reads the handler type from the catalog item's custom data under
        /// CUSTOM_DATA_CODE_HANDLER_TYPE. It returns null when the custom data is empty or when no
        /// entry in tagedPrefabs has that type.
        /// </summary>
        protected GameObject GetPrefabForCatalogItem(CatalogItem cItem) {
            if (cItem == null) {
                return null;
            }
            var prefabType = cItem.GetCustomData();
            if (prefabType == null || prefabType.Count <= 0) {
                Debug.Log("miss data: " + cItem.ItemId);
                return null;
            }

            var currHandlerType = Convert.ToString(prefabType[CUSTOM_DATA_CODE_HANDLER_TYPE]);

            for (var i = 0; i < tagedPrefabs.Count; i++) {
                if (tagedPrefabs[i].handlerType == currHandlerType) {
                    return tagedPrefabs[i].prefab;
                }
            }

            return null;
        }

        /// <summary>
        /// The title is visible only in the hard and soft currency categories, with a localized
        /// label for each.
        /// </summary>
        protected virtual void ConfigureTitle() {
            title.SetGameObjectActiveSafe(HardCategorySelected || SoftCategorySelected);
            
            if (HardCategorySelected && title != null) {
                title.text = Localization.Get("chests_bills_label", true);
            }
            else if (SoftCategorySelected && title != null) {
                title.text = Localization.Get("chests_parts_label", true);
            }
        }

        /// <summary>
        /// This is the custom-data key whose value selects the prefab in GetPrefabForCatalogItem.
        /// </summary>
        protected const string CUSTOM_DATA_CODE_HANDLER_TYPE = "ShopHandler";
        /// <summary>
        /// Only OnMenuClick sets this. Opening offers or premium leaves it pointing at the last
        /// grid category.
        /// </summary>
        protected GameObject _currentMenuBtn;
    }
}
