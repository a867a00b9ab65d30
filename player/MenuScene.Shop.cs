// The start's copy of the "menu" scene, its shop part: the shop's tabs, product and offer prefabs
// and ad buttons, the coupon panel's wiring, the library's news tab and the lobby's social links.
using System;
using System.Collections.Generic;
using UI.UGUI;
using UI.UGUI.Configs;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MenuScene
    {
        /// <summary>The shop's tabs: name, the tag of the catalog items it lists, and what its button calls.</summary>
        private static readonly (string name, string tag, Action<ShopPanel, GameObject> click)[] ShopTabs =
        {
            ("Money", "money-pack", (panel, button) => panel.OnMenuClick(button)),
            ("Details", "details-pack", (panel, button) => panel.OnMenuClick(button)),
            ("Premium", null, (panel, button) => panel.OnClickPremiums()),
            ("Offers", null, (panel, button) => panel.OnClickOffers()),
        };

        /// <summary>
        /// Adds the shop's parts to panels that Load has already made, so managed needs entries for
        /// the shop, coupon, library and match panels. A type without an entry leaves the lookup
        /// with nothing, and the next member access throws. This runs before Load fills the roots,
        /// so everything it creates under the canvas is filled with them.
        /// </summary>
        private static void LoadShop(GameObject canvas, List<PanelTypeEntry> managed)
        {
            GameObject shop = managed.Find(e => e.type == PanelType.ShopPanel).panelGameObject;
            var panel = shop.GetComponent<ShopPanel>();
            // The offers view is a second component on the shop panel's own object, so the offers
            // tab and the products share one window.
            OffersPanel offers = shop.AddComponent<OffersPanel>();

            // Gives the shop its scroll view, product grid and buy button before the tabs and
            // prefabs below are added beside them.
            Carousel(panel);
            // Each ads button is stored twice, as the component and as its object; both fields
            // come from the same created child.
            panel.freeSoftAdsButton = AdsButton(shop, "freeSoftAdsButton");
            panel.freeSoftAdsButtonObject = panel.freeSoftAdsButton.gameObject;
            panel.freeHardAdsButton = AdsButton(shop, "freeHardAdsButton");
            panel.freeHardAdsButtonObject = panel.freeHardAdsButton.gameObject;
            // The warning starts inactive, and nothing in this method turns it on.
            panel.noPremiumAdsWarning = NewObject("noPremiumAdsWarning", shop.transform, false, typeof(RectTransform));

            var container = NewObject(nameof(ShopInfoContainer), shop.transform, true, typeof(ShopInfoContainer)).GetComponent<ShopInfoContainer>();
            // Makes one button and one category per ShopTabs row, in its order. For ("Money",
            // "money-pack", ...) the loop makes a child named Money, a category with tags
            // ["money-pack"], and a click that calls OnMenuClick with that button. A null tag, as
            // for Premium and Offers, gives an empty tag list, so those categories list no catalog
            // items and act only through their own handler.
            foreach ((string name, string tag, Action<ShopPanel, GameObject> click) in ShopTabs)
            {
                GameObject button = NewObject(name, shop.transform, true, typeof(RectTransform), typeof(Button), typeof(ButtonSelector));
                // Button is declared inside the loop, so each listener captures its own tab's
                // object and passes it to the row's action.
                button.GetComponent<Button>().onClick.AddListener(() => click(panel, button));
                container.categories.Add(new ShopCategory
                {
                    Name = name, Button = button, ShopGroup = ShopGroup.None,
                    DisplayItemsWithTags = tag == null ? new List<string>() : new List<string> { tag },
                });
            }

            // Assigned after the loop, so the container already holds all four categories when the
            // panel gets it.
            panel.shopInfoContainer = container;
            // Product tiles are picked by handler type string: currency packs use the currencies
            // tile and detail packs the details tile.
            panel.tagedPrefabs = new List<TypedPrefab>
            {
                new TypedPrefab { handlerType = "currencies", prefab = ProductPrefab("CurrenciesProduct", typeof(ShopCurrenciesUIHandler)) },
                new TypedPrefab { handlerType = "details", prefab = ProductPrefab("DetailsProduct", typeof(ShopDetailsUIHandler)) },
            };
            // The premium panel's references are set in the setUp callback. SetUpPrefab runs that
            // callback after adding PremiumInfoPanel and before the fill, and GetComponent in the
            // callback depends on that order. The descriptions info is a fresh ScriptableObject
            // instance.
            panel.premiumContentPrefab = SetUpPrefab("PremiumInfoPanel", go =>
            {
                var premiums = go.GetComponent<PremiumInfoPanel>();
                BootScenes.Set(premiums, "premiumAdsButton", AdsButton(go, "premiumAdsButton"));
                BootScenes.Set(premiums, "premiumPrefab", Prefab("Premium", typeof(PremiumUIHandler)));
                BootScenes.Set(premiums, "descriptionPrefab", Prefab("Description", typeof(PremiumDescriptionElement)));
                BootScenes.Set(premiums, "descriptionsInfo", ScriptableObject.CreateInstance<PremiumDescriptionsInfo>());
            }, typeof(PremiumInfoPanel));

            // One offer prefab serves both the offers list and the bought-offer panel, so both
            // show offers with the same slots and price buttons.
            GameObject offerPrefab = OfferPrefab();
            GameObject offersView = NewObject("offersScrollView", shop.transform, true, typeof(RectTransform), typeof(ScrollRectHorizontalWithScrollOnTapContent));
            BootScenes.Set(offers, "offerPrefab", offerPrefab);
            BootScenes.Set(offers, "offersScrollView", offersView);
            BootScenes.Set(offers, "scrollRect", offersView.GetComponent<ScrollRectHorizontalWithScrollOnTapContent>());
            BootScenes.Set(offers, "offersContainer", NewObject("offersContainer", offersView.transform, true, typeof(RectTransform)));
            // The bought-offer panel hangs from the canvas rather than the shop, so hiding the
            // shop object does not hide it.
            GameObject bought = NewObject(nameof(OfferBoughtInfoPanel), canvas.transform, true, typeof(RectTransform), typeof(OfferBoughtInfoPanel));
            BootScenes.Set(bought.GetComponent<OfferBoughtInfoPanel>(), "offerPrefab", offerPrefab);

            // The coupon panel's input shows the typed code in its label.
            var redeem = managed.Find(e => e.type == PanelType.RedeemPanel).panelGameObject.GetComponent<RedeemPanel>();
            var label = NewObject("couponeCodeLabel", redeem.transform, true, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            var input = NewObject("couponeInput", redeem.transform, true, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
            // Every change to the input's value is copied into the separate label Text.
            input.onValueChanged.AddListener(text => label.text = text);
            BootScenes.Set(redeem, "couponeCodeLabel", label);
            BootScenes.Set(redeem, "couponeInput", input);
            // This Card prefab is separate from the one Load gives the cards cache; it holds only
            // CardUIHandler, with no Button.
            BootScenes.Set(redeem, "cardPrefab", Prefab("Card", typeof(CardUIHandler)));

            // The library's news tab, shown by its tab button.
            GameObject library = managed.Find(e => e.type == PanelType.LibraryPanel).panelGameObject;
            // The news panel is created inactive, and the tab's listener only activates it;
            // nothing here hides it again.
            GameObject news = NewObject(nameof(TitleNewsPanel), library.transform, false, typeof(RectTransform), typeof(TitleNewsPanel));
            news.GetComponent<TitleNewsPanel>().newsPrefab = Prefab("News", typeof(TitleNewsUnit));
            NewObject("NewsTab", library.transform, true, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => news.SetActive(true));

            // The lobby's links to the game's pages.
            GameObject lobby = managed.Find(e => e.type == PanelType.MatchGamePanel).panelGameObject;
            NewObject("YoutubeLink", lobby.transform, true, typeof(RectTransform), typeof(SocialBoardLinkButton))
                .GetComponent<SocialBoardLinkButton>().redirectUrl = "https://www.youtube.com/@example.shooter";
        }

        /// <summary>The shop's carousel: a scroll view whose content is the products' grid; the buy button is the one wired to OnBuy.</summary>
        private static void Carousel(ShopPanel panel)
        {
            // The grid is a plain RectTransform child of the scroll. It serves both as the panel's
            // product grid and as the scroll's content, so tiles put in the grid move with the
            // scroll.
            var scroll = NewObject("scroll", panel.transform, true, typeof(RectTransform), typeof(ScrollRectHorizontalWithScrollOnTapContent))
                .GetComponent<ScrollRectHorizontalWithScrollOnTapContent>();
            panel.grid = NewObject("grid", scroll.transform, true, typeof(RectTransform));
            scroll.content = panel.grid.GetComponent<RectTransform>();
            panel.scroll = scroll;
            // Buy goes through Handler, which makes a child named OnBuy whose HandlerCall targets
            // this panel. The clothes shop reuses this method and then adds its own put-on and
            // take-off buttons.
            panel.btnBuy = Handler(panel, nameof(ShopPanel.OnBuy));
        }

        /// <summary>A button child named after a handler method of the component, wired to it as SceneFiller wires one.</summary>
        private static GameObject Handler(Component target, string method, string name = null)
        {
            // The child's name is the method's name unless a name is given. Offers pass names like
            // MOButton, so their three buttons for the same OnClickBuyButton stay apart by name.
            GameObject go = NewObject(name ?? method, target.transform, true, typeof(RectTransform), typeof(Button), typeof(HandlerCall));
            go.GetComponent<HandlerCall>().Set(target, method);
            return go;
        }

        private static AdsButton AdsButton(GameObject parent, string name)
        {
            return NewObject(name, parent.transform, true, typeof(RectTransform), typeof(Button), typeof(AdsButton)).GetComponent<AdsButton>();
        }

        /// <summary>A product tile: its price shows in a text; it has no store price of its own (the scene leaves that empty).</summary>
        private static GameObject ProductPrefab(string name, Type handler)
        {
            // The price text is set in setUp, before the fill. priceRMObj is cleared after
            // SetUpPrefab returns, so it ends up null whatever the fill put there. The cast needs
            // handler to derive from ShopProductUIHandler, or it throws InvalidCastException.
            GameObject prefab = SetUpPrefab(name, go =>
            {
                ((ShopProductUIHandler)go.GetComponent(handler)).priceObj = NewObject("price", go.transform, true, typeof(RectTransform), typeof(Text));
            }, handler);
            ((ShopProductUIHandler)prefab.GetComponent(handler)).priceRMObj = null;
            return prefab;
        }

        /// <summary>An offer: a slot prefab with its item holders, a price per currency whose button buys it.</summary>
        private static GameObject OfferPrefab()
        {
            // The slot prefab gets one OfferSlotData per named field. For "bigSlot" that is a
            // child object named bigSlot as its icon holder and a Text named bigSlotDescription,
            // so the four holders and their descriptions sit side by side under the slot.
            GameObject slot = SetUpPrefab("OfferSlot", go =>
            {
                foreach (string field in new[] { "bigSlot", "smallSlot1", "smallSlot2", "inventoryItemSlot" })
                {
                    BootScenes.Set(go.GetComponent<OfferSlot>(), field, new OfferSlotData
                    {
                        IconHolder = NewObject(field, go.transform, true, typeof(RectTransform)),
                        ItemDescription = Label(go, field + "Description"),
                    });
                }
            }, typeof(OfferSlot));
            // Built after the slot, because its setUp stores the finished slot prefab in
            // offerSlotPrefab.
            return SetUpPrefab("Offer", go =>
            {
                var offer = go.GetComponent<OfferUIHandler>();
                BootScenes.Set(offer, "offerSlotPrefab", slot);
                BootScenes.Set(offer, "titleText", NewObject("titleText", go.transform, true, typeof(RectTransform), typeof(Text), typeof(Assets.Scripts.UI.Common.UILocalizedText)).GetComponent<Text>());
                var prices = new List<PriceUIDetails>();
                // Makes one price entry per currency, in the order MO, GD, RM. Each entry has its
                // own buy button, named like MOButton, with a price label under that button. All
                // three buttons call the same OnClickBuyButton.
                foreach (string currency in new[] { "MO", "GD", "RM" })
                {
                    var price = new PriceUIDetails();
                    BootScenes.Set(price, "currencyName", currency);
                    GameObject button = Handler(offer, nameof(OfferUIHandler.OnClickBuyButton), currency + "Button");
                    BootScenes.Set(price, "button", button);
                    BootScenes.Set(price, "price", Label(button, "price"));
                    prices.Add(price);
                }

                BootScenes.Set(offer, "offerPriceUIDetails", prices.ToArray());
            }, typeof(OfferUIHandler));
        }

        /// <summary>A prefab whose references the scene sets before the rest is filled.</summary>
        private static GameObject SetUpPrefab(string name, Action<GameObject> setUp, params Type[] components)
        {
            // Unlike Template, this passes the RectTransform to the GameObject constructor. The
            // listed components are added in order before setUp, so the callback can get them, and
            // SceneFiller runs only after setUp has set its references.
            var prefab = EngineLoop.MarkAsPrefab(new GameObject(name, typeof(RectTransform)));
            foreach (Type component in components)
            {
                prefab.AddComponent(component);
            }

            setUp(prefab);
            SceneFiller.Fill(prefab);
            return prefab;
        }
    }
}
