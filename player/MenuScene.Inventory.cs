// The start's copy of the "menu" scene: the hero upgrades', workshop's and equipment's objects and values.
using System;
using System.Linq;
using Assets.Scripts.UI.CharacterUpgrade;
using Assets.Scripts.UI.ResultScreen;
using Assets.Scripts.UI.UGUI;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures;
using SolleTia.BackEnd.Inventory;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MenuScene
    {
        /// <summary>
        /// The five characteristics, in the order the upgrade elements and the windows' records are
        /// built. Each name is also an object's name and a translation key's tail: "Life" becomes
        /// "upgrades_life". "Life" is the only one whose stats line is built without percents.
        /// </summary>
        private static readonly string[] Characteristics = { "Damage", "Speed", "Life", "Ultimate", "Rage" };

        /// <summary>
        /// Builds the lobby's inventory windows under the canvas and the match panel. It starts
        /// with the two item upgrade tutorials. Then come the hero upgrades window and the info
        /// container its values read. The three notification prefabs are registered before the
        /// workshop, equipment, clothes shop and consumables are built. The obsolete items window
        /// and a workshop graphic set come last. The canvas must already hold children named
        /// CharacterUpgradeBlock, WorkshopPanel, CharacterEquipmentPanel, ShopClothesPanel and
        /// ConsumableItemsPanel. Otherwise transform.Find returns null and the following
        /// .gameObject throws.
        /// </summary>
        private static void InventoryWindows(GameObject canvas, GameObject matchPanel, UIFactory factory, DynamicTutorialsController tutorials)
        {
            // The item upgrades' tutorials, whose steps the equipment's windows ask after.
            var steps = (System.Collections.Generic.List<DynamicTutorial>)BootScenes.FindField(typeof(DynamicTutorialsController), "tutorials").GetValue(tutorials);
            // One tutorial object for each of the two item upgrade types, named after its type,
            // under the controller.
            foreach (DynamicTutorialType type in new[] { DynamicTutorialType.UpgradeWeaponTutorial, DynamicTutorialType.UpgradeSkillTutorial })
            {
                // The object's name is the enum value's name, so each tutorial can be found by its
                // type.
                GameObject tutorial = NewObject(type.ToString(), tutorials.transform, true, typeof(DynamicTutorial));
                // The type is written into the component by field name, because the tutorial's
                // field is not set from outside otherwise.
                BootScenes.Set(tutorial.GetComponent<DynamicTutorial>(), "tutorialType", type);
                // Adding it to the controller's own list (read above by reflection and cast to a
                // List) is what makes the controller hold these tutorials. The cast throws if the
                // field holds another type.
                steps.Add(tutorial.GetComponent<DynamicTutorial>());
            }

            // The match panel's upgrades button opens the hero upgrades window with its fade.
            Button(matchPanel, nameof(MatchGamePanel.ShowUpgradesPanel), () => matchPanel.GetComponent<MatchGamePanel>().ShowUpgradesPanel(false));
            // The window is filled in place on the canvas's existing block object, not made anew.
            UpgradesWindow(canvas.transform.Find(nameof(CharacterUpgradeBlock)).gameObject);
            // The heroes' upgrade values read the lobby's info container: the heroes' damage module and each hero's ultimate energy.
            BootScenes.Set(NewObject(nameof(UIInfoContainer), canvas.transform, true, typeof(UIInfoContainer)).GetComponent<UIInfoContainer>(), "upgradesHandlerInfo", new UIInfoContainer.UpgradesInfo
            {
                DamageModuleConfig = BattleScene.HeroesDamage,
                energyConfigs = BattleScene.Configs.Select(config => new UIInfoContainer.CharacterEnergyConfig
                {
                    characterId = config.PlayFabId,
                    energyConfig = config.GetAspectConfigsByType<UserEquipmentAspectConfig>().FirstOrDefault()?.UltimateSkillConfig as SkillEnergyConfig,
                }).Where(hero => hero.energyConfig != null).ToArray(),
            });
            // Each notification window is registered under the name the notification manager's
            // constant gives. A prefab made here with the window's component stands behind each
            // name.
            Resources.Register(NotificationViewManager.INSUFFICIENT_FUNDS_VIEW_PREFAB_RESOURCE, Prefab("InsufficientFunds", typeof(InsufficientFundsWindow)));
            Resources.Register(NotificationViewManager.PREMIUM_UNLOCK_WORKSHOP_SLOTS_WARNING_PREFAB_RESOURCE, Prefab("WorkshopSlotsWarning", typeof(PremiumWorkshopSlotsWarningWindow)));
            Resources.Register(NotificationViewManager.PREMIUM_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE, Prefab("PremiumUnlockWarningWindow", typeof(PremiumUnlockWarningPanel)));
            // The match panel is passed so that the workshop's lobby button is put on it.
            Workshop(canvas.transform.Find(nameof(WorkshopPanel)).gameObject, matchPanel);
            Equipment(canvas, matchPanel, factory);
            // The clothes shop panel is found by the enum value's name, not by a component type's
            // name.
            ClothesShop(canvas.transform.Find(nameof(PanelType.ShopClothesPanel)).gameObject);
            Consumables(canvas.transform.Find(nameof(ConsumableItemsPanel)).gameObject);
            // On entering the lobby obsolete items are sold, old guns converted and excess parts sold, in a window with its progress.
            var saling = NewObject(nameof(ObsoleteSalingPanel), matchPanel.transform, true, typeof(RectTransform), typeof(ObsoleteSalingPanel)).GetComponent<ObsoleteSalingPanel>();
            // The content holds the completion label and button, so showing or hiding it shows or
            // hides both.
            saling.contentObject = NewObject("contentObject", saling.transform, false, typeof(RectTransform));
            // Label makes a Text child of that name. The text given is the translation key, as
            // shown by Show.
            Label(saling.contentObject, "completeLabel").text = "obsolete_items_sold";
            // Label returns the Text, but the field takes the GameObject, so the new child is
            // looked up again by its name.
            saling.completeLabel = saling.contentObject.transform.Find("completeLabel").gameObject;
            // The same component both holds the button in its field and takes its click. Clicking
            // "completeBtn" invokes OnClose.
            Buttons(saling, saling, saling.contentObject.transform, ("completeBtn", nameof(ObsoleteSalingPanel.OnClose)));
            // The factory's graphic sets are read by reflection as an array.
            var graphics = (UIFactory.GraphicSet[])BootScenes.FindField(typeof(UIFactory), "graphicSets").GetValue(factory);
            // Append gives a new sequence, so a new array with the workshop set at its end is
            // written back over the field. It covers the two items "Consum-Medkit" and
            // "Chip-Character-Scout".
            BootScenes.Set(factory, "graphicSets", graphics.Append(Graphics(UIFactory.GraphicType.Workshop, "Consum-Medkit", "Chip-Character-Scout")).ToArray());
        }

        /// <summary>
        /// The hero upgrades window: the hero's rank, a line for each characteristic with its increase button, the chips
        /// window with its packs, the speed-up and conflict windows with a picture for each characteristic.
        /// </summary>
        private static void UpgradesWindow(GameObject window)
        {
            // Every object below is made under the window, and the block's fields are pointed at
            // them by name.
            var block = window.GetComponent<CharacterUpgradeBlock>();
            window.AddComponent<CanvasGroup>();
            // The rank getter is given the rank badge template from RankPrefab as what it makes.
            // It is then handed to the block.
            var rank = NewObject("rankGetter", window.transform, true, typeof(RectTransform), typeof(RankGetter));
            BootScenes.Set(rank.GetComponent<RankGetter>(), "prefab", RankPrefab().GetComponent<UIRankHandler>());
            BootScenes.Set(block, "rankGetter", rank.GetComponent<RankGetter>());
            Clips(block);
            // The loading object carries an Animator.
            BootScenes.Set(block, "loadingObject", NewObject("loadingObject", window.transform, false, typeof(RectTransform), typeof(Animator)));
            // ToArray runs the Select at once, so the five elements are made now, in the order of
            // Characteristics. The array passed holds one element per characteristic.
            BootScenes.Set(block, "upgradeCharacteristicsElements", Characteristics.Select(name =>
            {
                // Each element's object bears the characteristic's name, so "Damage" is found as
                // ".../CharacterUpgradeBlock/Damage".
                var element = NewObject(name, window.transform, true, typeof(RectTransform), typeof(UpgradeCharacteristicsElement));
                BootScenes.Set(element.GetComponent<UpgradeCharacteristicsElement>(), "characteristicsName", name);
                // The increase button sits under its element as "increase", with an Image, a
                // Button and the increase component.
                BootScenes.Set(element.GetComponent<UpgradeCharacteristicsElement>(), "increaseCharacteristicsButton",
                    NewObject("increase", element.transform, true, typeof(RectTransform), typeof(Image), typeof(Button), typeof(IncreaseCharacteristicsButton)).GetComponent<IncreaseCharacteristicsButton>());
                // Only "Life" gives false here: "Damage" gets a percent line, while "Life" gets a
                // plain number line.
                var line = StatsLine(element, "line", name != "Life");
                BootScenes.Set(element.GetComponent<UpgradeCharacteristicsElement>(), "upgradeStatsLineController", line);
                return element.GetComponent<UpgradeCharacteristicsElement>();
            }).ToArray());

            // The chips window holds the buy button and the two pack buttons.
            GameObject chips = NewObject("buyChipsWindow", window.transform, false, typeof(RectTransform));
            BootScenes.Set(block, "buyChipsWindow", chips);
            // The button is named after the method it calls. Clicking
            // ".../buyChipsWindow/BuyAdditionalChips" calls it with true.
            Button(chips, nameof(CharacterUpgradeBlock.BuyAdditionalChips), () => block.BuyAdditionalChips(true));
            // Two packs, of 5 and 10 chips, whose buttons are named "pack5" and "pack10".
            BootScenes.Set(block, "buyChipsButtons", new[] { 5, 10 }.Select(count => new BuyChipPackButtonWithCount
            {
                ChipsCount = count,
                PackButton = NewObject("pack" + count, chips.transform, true, typeof(RectTransform), typeof(Button), typeof(BuyChipPackButton)).GetComponent<BuyChipPackButton>(),
            }).ToArray());

            // Both windows are built alike. The field name is the object's name and also the
            // block's field that holds the window.
            foreach ((string field, Type type) in new[] { ("speedUpHeroUpgradeWindow", typeof(SpeedUpHeroUpgradeWindow)), ("upgradeConflictWindow", typeof(ConflictWindowInCharacterUpgradeBlock)) })
            {
                // The window object is made with its component type as given in the pair.
                GameObject go = NewObject(field, window.transform, false, typeof(RectTransform), type);
                // The windows' own record type of a characteristic's name, text and pictures.
                Type record = BootScenes.FindField(type, "characteristicsTypes").FieldType.GetElementType();
                // An array of the windows' record type, one entry per characteristic: five
                // entries.
                Array types = Array.CreateInstance(record, Characteristics.Length);
                for (int i = 0; i < types.Length; i++)
                {
                    // A record made through its parameterless constructor, then filled by field
                    // name before it is stored.
                    object value = Activator.CreateInstance(record);
                    // For i = 2 this gives the id "Life", the translation "upgrades_life", and two
                    // Image children "Life" and "LifeRequested" under the window.
                    foreach ((string name, object set) in new (string, object)[]
                    {
                        ("CharacteristicsId", Characteristics[i]), ("CharacteristicsTranslation", "upgrades_" + Characteristics[i].ToLowerInvariant()),
                        ("CharacteristicsImage", NewObject(Characteristics[i], go.transform, true, typeof(RectTransform), typeof(Image)).GetComponent<Image>()),
                        ("RightCharacteristicsImage", NewObject(Characteristics[i] + "Requested", go.transform, true, typeof(RectTransform), typeof(Image)).GetComponent<Image>()),
                    })
                    {
                        // Each field is set on this one record object, which is stored into the
                        // array below.
                        BootScenes.Set(value, name, set);
                    }

                    // The record is stored at the characteristic's index, so the order matches
                    // Characteristics.
                    types.SetValue(value, i);
                }

                // The finished array replaces the window's characteristicsTypes.
                BootScenes.Set(go.GetComponent(type), "characteristicsTypes", types);
                // The block's field of the same name is pointed at the window's component.
                BootScenes.Set(block, field, go.GetComponent(type));
            }

            // The speed-up window is found by the name the loop gave it, so this must follow the
            // loop.
            Ads(block.transform.Find("speedUpHeroUpgradeWindow").GetComponent<SpeedUpHeroUpgradeWindow>());
        }

        /// <summary>
        /// The workshop waits open with its content hidden: the tabs, the queue's slots and a template of an item or slot
        /// with a button for each of its states; the speed-up window and the rewards panel beside it; the lobby's workshop button.
        /// </summary>
        private static void Workshop(GameObject workshop, GameObject matchPanel)
        {
            // The workshop panel is filled in place on the canvas's existing object.
            var panel = workshop.GetComponent<WorkshopPanel>();
            // The main panel holds the tabs, the queue's slots and the tab buttons.
            GameObject main = NewObject("mainPanel", workshop.transform, false, typeof(RectTransform));
            BootScenes.Set(panel, "mainPanel", main);
            // Each of the three objects bears its field's name and is set into that field.
            foreach (string field in new[] { "chipsTab", "resourcesTab", "slotsHolder" })
            {
                BootScenes.Set(panel, field, NewObject(field, main.transform, true, typeof(RectTransform)));
            }

            // Clicking ".../mainPanel/ShowChips" or ".../mainPanel/ShowResources" opens the main
            // panel on that tab.
            Button(main, "ShowChips", () => panel.ShowMainPanel(WorkshopShowOption.Chips));
            Button(main, "ShowResources", () => panel.ShowMainPanel(WorkshopShowOption.Resources));
            // The template of a queue's item or slot, made as a prefab with its handler.
            GameObject item = Prefab("WorkshopItem", typeof(WorkshopItemUIHandler));
            // A button for each handler state. The two in-production states name the same method,
            // so both find, and share, the one child of that name.
            BootScenes.Set(item.GetComponent<WorkshopItemUIHandler>(), "buttonsInfo", new[]
            {
                (WorkshopHandlerState.ReadyForProduction, nameof(WorkshopItemUIHandler.OnAddButtonClick)),
                (WorkshopHandlerState.InProduction, nameof(WorkshopItemUIHandler.OnInstantProdecuButtonClick)),
                (WorkshopHandlerState.InProductionReady, nameof(WorkshopItemUIHandler.OnInstantProdecuButtonClick)),
                (WorkshopHandlerState.Produced, nameof(WorkshopItemUIHandler.OnGetButtonClick)),
            }.Select(state =>
            {
                var info = new WorkShopButtonsInfo();
                // The button is looked up on the template by the handler method's name. A missing
                // child makes .gameObject throw.
                GameObject button = item.transform.Find(state.Item2).gameObject;
                BootScenes.Set(info, "handlerState", state.Item1);
                BootScenes.Set(info, "button", button);
                // A "price" Text already under the button is reused. Otherwise Label makes one, so
                // a button never gets two.
                BootScenes.Set(info, "priceText", button.transform.Find("price")?.GetComponent<Text>() ?? Label(button, "price"));
                return info;
            }).ToArray());
            // The panel makes its items from this template and its rewards from the reward preview
            // prefab.
            BootScenes.Set(panel, "itemPrefab", item.GetComponent<WorkshopItemUIHandler>());
            BootScenes.Set(panel, "workshopRewardPrefab", Prefab("WorkshopReward", typeof(WorkshopCurrencyPreview)));

            // The speed-up window lies beside the panel, not under the main panel, with an inner
            // panel and an ad button.
            var speedUp = NewObject(nameof(WorkshopSpeedUpProductionWindow), workshop.transform, true, typeof(RectTransform), typeof(WorkshopSpeedUpProductionWindow));
            BootScenes.Set(speedUp.GetComponent<WorkshopSpeedUpProductionWindow>(), "panel", NewObject("panel", speedUp.transform, false, typeof(RectTransform)));
            Ads(speedUp.GetComponent<WorkshopSpeedUpProductionWindow>());
            // The rewards panel holds two panels, produced and rewarded. Each has its container,
            // and each is set into the field of its name.
            var rewards = NewObject(nameof(WorkshopRewardsPanel), workshop.transform, true, typeof(RectTransform), typeof(WorkshopRewardsPanel));
            foreach ((string field, string container) in new[] { ("producedItemsPanel", "producedItemsContainer"), ("rewardedItemsPanel", "rewardedItemsContainer") })
            {
                GameObject shown = NewObject(field, rewards.transform, false, typeof(RectTransform));
                BootScenes.Set(rewards.GetComponent<WorkshopRewardsPanel>(), field, shown);
                BootScenes.Set(rewards.GetComponent<WorkshopRewardsPanel>(), container, NewObject(container, shown.transform, true, typeof(RectTransform)));
            }

            // The workshop object itself is made active only after all its parts are in place.
            workshop.SetActive(true);
            // The lobby's workshop button goes on the match panel.
            var lobbyButton = NewObject(nameof(WorkshopLobbyButton), matchPanel.transform, true, typeof(RectTransform), typeof(WorkshopLobbyButton));
            // Button makes a child named "OnClick" that calls the lobby button's OnClick.
            Button(lobbyButton, nameof(WorkshopLobbyButton.OnClick), () => lobbyButton.GetComponent<WorkshopLobbyButton>().OnClick());
            // That child's Button is found by the name given just above, so this must follow it.
            BootScenes.Set(lobbyButton.GetComponent<WorkshopLobbyButton>(), "mainButton", lobbyButton.transform.Find(nameof(WorkshopLobbyButton.OnClick)).GetComponent<Button>());
        }

        /// <summary>
        /// The equipment panel waits open with its list hidden: the list's selectors (abilities; guns, towers and reinforcements), each a
        /// grid with its selection's buttons, the item upgrades panel, and the slots; the factory makes the buttons of the title's items.
        /// </summary>
        private static void Equipment(GameObject canvas, GameObject matchPanel, UIFactory factory)
        {
            // The equipment panel is filled in place on the canvas's existing object. The match
            // panel's "equipment" field is pointed at it.
            GameObject panel = canvas.transform.Find(nameof(CharacterEquipmentPanel)).gameObject;
            var equipment = panel.GetComponent<CharacterEquipmentPanel>();
            BootScenes.Set(matchPanel.GetComponent<MatchGamePanel>(), "equipment", panel);
            // The selector component gets its two grids at the end of the loop below.
            panel.AddComponent<SelectEquipment>();
            GameObject list = NewObject("equipmentListPanel", panel.transform, false, typeof(RectTransform));
            // The list panel holds the upgrades panel and both selectors.
            equipment.equipmentListPanel = list;
            // The item upgrades panel, with a CanvasGroup, under the list.
            var upgrades = NewObject(nameof(UpgradesDescriptionPanel), list.transform, true, typeof(RectTransform), typeof(CanvasGroup), typeof(UpgradesDescriptionPanel)).GetComponent<UpgradesDescriptionPanel>();
            BootScenes.Set(upgrades, "upgradeItemElementPrefab", Prefab("UpgradeLevel", typeof(SolleTia.DataProviders.UpgradeItemLevelElement)));
            // A gun's line shows plain numbers, not percents.
            BootScenes.Set(upgrades, "weaponsStatsLineController", StatsLine(upgrades.gameObject, "weaponsStatsLineController", false));
            Ads(upgrades);
            Clips(upgrades);
            // The upgrade sound is a named clip half a second long.
            BootScenes.Set(upgrades, "itemUpgradedAudio", new AudioClip { name = "itemUpgraded", length = 0.5f });
            GameObject levels = NewObject("upgradeItemsContainer", upgrades.transform, true, typeof(RectTransform));
            BootScenes.Set(upgrades, "upgradeItemsContainer", levels);
            BootScenes.Set(upgrades, "upgradeItemsScrollRect", NewObject("upgradeItemsScrollRect", upgrades.transform, true, typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>());
            // The scroll rect is found by the name just given, and its content is the levels
            // container, so the levels are what it scrolls.
            upgrades.transform.Find("upgradeItemsScrollRect").GetComponent<ScrollRect>().content = levels.GetComponent<RectTransform>();
            // The upgrades panel both holds and handles its buttons.
            Buttons(upgrades, upgrades, upgrades.transform, ("upgradeButton", nameof(UpgradesDescriptionPanel.OnUpgradeButton)));
            GameObject upgradeNow = NewObject("upgradeNowPanel", upgrades.transform, false, typeof(RectTransform));
            BootScenes.Set(upgrades, "upgradeNowPanel", upgradeNow);
            // Both buttons under the upgrade now panel call OnUpgradeNowButton.
            Buttons(upgrades, upgrades, upgradeNow.transform, ("upgradeNowBlock", nameof(UpgradesDescriptionPanel.OnUpgradeNowButton)), ("freeUpgradeNowBlock", nameof(UpgradesDescriptionPanel.OnUpgradeNowButton)));
            // Two selectors, for abilities and for guns, each made under the list and named after
            // its field.
            foreach (string field in new[] { nameof(SelectEquipment.abilitiesSelector), nameof(SelectEquipment.weaponsSelector) })
            {
                // Each grid object carries the grid, its selection and its description components.
                var grid = NewObject(field, list.transform, true, typeof(RectTransform), typeof(EquipmentSelectorGrid), typeof(EquipmentSelectorGridSelection), typeof(EquipmentDescriptionCtrl))
                    .GetComponent<EquipmentSelectorGrid>();
                grid.SelectionCtrl = grid.GetComponent<EquipmentSelectorGridSelection>();
                // The seven buttons are held by the selection's fields but call the grid's
                // methods.
                Buttons(grid.SelectionCtrl, grid, grid.transform,
                    ("acceptBtn", nameof(EquipmentSelectorGrid.OnClickAccept)), ("startUnlockBtn", nameof(EquipmentSelectorGrid.OnClickStartUnlock)),
                    ("buyUnlockBtn", nameof(EquipmentSelectorGrid.OnClickBuyUnlock)), ("upgradeButton", nameof(EquipmentSelectorGrid.OnClickUpgrade)),
                    ("upgradeNowButton", nameof(EquipmentSelectorGrid.OnClickUpgradeNow)), ("aboutButton", nameof(EquipmentSelectorGrid.OnClickAboutButton)),
                    ("buyItemButton", nameof(EquipmentSelectorGrid.OnClickBuyItemButton)));
                // The selector's field of the same name is pointed at the grid.
                BootScenes.Set(panel.GetComponent<SelectEquipment>(), field, grid);
            }

            var slots = NewObject("equipmentSlots", panel.transform, true, typeof(RectTransform), typeof(EquipmentSlotsController)).GetComponent<EquipmentSlotsController>();
            equipment.equipmentSlots = slots;
            // The hero's own gun's slot, and two common slots, the second for premium players.
            slots.uniqueSlots = Slots(slots.transform, "unique", 1);
            // Only the first unique slot, the one there is, is marked unique.
            BootScenes.Set(slots.uniqueSlots[0], "unique", true);
            slots.commonSlots = Slots(slots.transform, "common", 2);
            // Of the two common slots, "common1" depends on premium.
            BootScenes.Set(slots.commonSlots[1], "isDependOnPremium", true);
            // The panel is made active after its parts are built.
            panel.SetActive(true);

            // The factory's button config is read by reflection. Its parts are replaced below.
            var config = (UI.Configs.UIButtonsFactoryConfig)BootScenes.FindField(typeof(UIFactory), "buttonsFactoryConfig").GetValue(factory);
            // Four categories, each named after its type, with its ids and one icon per id. Tower
            // gets Name "Tower", the ids "Tower-Cannon" and "Tower-Laser", and two icons.
            config.UnlockableItemsConfig.Categories = new[]
            {
                (GameplayItemType.Weapon, new[] { "Gun-Sword", "Gun-Shotgun" }), (GameplayItemType.Tower, new[] { "Tower-Cannon", "Tower-Laser" }),
                (GameplayItemType.Reinforcement, new[] { "reinforce-support" }),
                (GameplayItemType.Consumable, new[] { PlayFabInventoryConsumableItems.DEFAULT_CONSUMABLE, "Consum-Medkit" }),
            }.Select(category => new UI.Configs.UnlockableItemsCategory
            {
                Name = category.Item1.ToString(), Type = category.Item1,
                ItemsData = category.Item2.Select(id => new UI.Configs.UnlockableItemData { Id = id }).ToArray(),
                categoryIcons = category.Item2.Select(Icon).ToArray(),
            }).ToArray();
            // The base of every item button.
            GameObject button = Prefab("ItemButton", typeof(UI.UGUI.UIHandler), typeof(UI.Buttons.UILayersSetter), typeof(UI.Buttons.UIButtonVisualStateCtrl));
            // A layer entry for each UIGraphicLayer value, all pointing at the button's own
            // transform.
            BootScenes.Set(button.GetComponent<UI.Buttons.UILayersSetter>(), "layers", Enum.GetValues(typeof(UI.Buttons.UIGraphicLayer)).Cast<UI.Buttons.UIGraphicLayer>()
                .Select(layer => new UI.Buttons.LayerConfiguration { LayerType = layer, Layer = button.transform }).ToArray());
            config.ComponentsConfig.ButtonBase = button.GetComponent<UI.UGUI.UIHandler>();
            // An item's button shows the time its upgrade has left.
            config.ComponentsConfig.DefaultSet = new UI.Configs.ComponentsSet
            {
                GameplayType = GameplayItemType.Any, Components = new UI.Buttons.UIComponentBase[] { Prefab("Timer", typeof(UI.Buttons.UITimerComponent)).GetComponent<UI.Buttons.UITimerComponent>() },
            };
            // No override sets, so only the default set of components is given.
            config.ComponentsConfig.OverrideSets = new UI.Configs.ComponentsSet[0];
        }

        /// <summary>An item's icon: a blank picture with its name.</summary>
        private static GameObject Icon(string itemId)
        {
            // The prefab bears the item's id as its name.
            GameObject icon = Prefab(itemId, typeof(Image));
            // The label shows the id, so an icon is readable through Show.
            Label(icon, "name").text = itemId;
            return icon;
        }

        /// <summary>
        /// Makes count slots, each an object named by the name and its index: "common0" and
        /// "common1" for a count of 2.
        /// </summary>
        private static System.Collections.Generic.List<EquipmentSlot> Slots(Transform parent, string name, int count)
        {
            // ToList runs the Select at once, so the slots' objects are made here.
            return Enumerable.Range(0, count).Select(i => new EquipmentSlot { slot = NewObject(name + i, parent, true, typeof(RectTransform)) }).ToList();
        }

        /// <summary>The scene's buttons that one component shows and hides (its fields), each wired to a handler method of another and labelled.</summary>
        private static void Buttons(Component shows, Component calls, Transform parent, params (string field, string method)[] buttons)
        {
            // Each pair names a button: the field that holds it and the parameterless method it
            // calls.
            foreach ((string field, string method) in buttons)
            {
                GameObject button = NewObject(field, parent, true, typeof(RectTransform), typeof(Button));
                // The label shows the field's name, so Show tells the buttons apart.
                Label(button, "label").text = field;
                // The method is looked up on the calling component at click time. If none exists,
                // the null from GetMethod throws. An exception in the method comes wrapped by
                // Invoke, which InputScript.Run unwraps before logging.
                button.GetComponent<Button>().onClick.AddListener(() => calls.GetType().GetMethod(method, Type.EmptyTypes).Invoke(calls, null));
                // The holding component's field gets the button's GameObject.
                BootScenes.Set(shows, field, button);
            }
        }

        /// <summary>The rank badge: one back, and the tier marks' places for one to five tiers.</summary>
        private static GameObject RankPrefab()
        {
            // The rank badge template, with an Animator and the rank handler.
            GameObject prefab = Template("Rank", typeof(Animator), typeof(UIRankHandler));
            var rank = prefab.GetComponent<UIRankHandler>();
            // One back, an Image child "rankBack" at the origin.
            rank.backSprites = new[] { new UIRankHandler.RankBackSprite { rankBack = Child(prefab, "rankBack", Vector3.zero, typeof(Image)) } };
            // One tier mark prefab, an Image.
            rank.rankTierProgressSprites = new[] { new UIRankHandler.RankTierProgressSprite { rankTierProgressElement = Prefab("tier", typeof(Image)) } };
            // For one to five tiers, the places of that many marks: count 3 gives "tiers3_0" to
            // "tiers3_2", fifteen places in all.
            rank.rankTierProgressPositions = Enumerable.Range(1, 5).Select(count => new UIRankHandler.StarPositions
            {
                positions = Enumerable.Range(0, count).Select(i => Child(prefab, $"tiers{count}_{i}", Vector3.zero).transform).ToArray(),
            }).ToArray();
            // SceneFiller fills the template after its children and fields are set.
            SceneFiller.Fill(prefab);
            return prefab;
        }

        /// <summary>
        /// A characteristic's line: its level's fill, the next level's, the value and the next level's gain, in percent or, for
        /// the values that come unscaled (a hero's life, a gun's damage), as plain numbers.
        /// </summary>
        private static UpgradeStatsLineController StatsLine(GameObject parent, string name, bool percents)
        {
            // The line object, made under the parent with its controller.
            var line = NewObject(name, parent.transform, true, typeof(RectTransform), typeof(UpgradeStatsLineController)).GetComponent<UpgradeStatsLineController>();
            // False makes the line show plain numbers. UpgradesWindow passes false only for
            // "Life".
            BootScenes.Set(line, "usePercents", percents);
            // The two line objects already held by the controller's fields are read by reflection,
            // and each gets its own progress Image. A field holding null would throw.
            foreach (string field in new[] { "currentLine", "predictionLine" })
            {
                ((UpgradeStatsLine)BootScenes.FindField(line.GetType(), field).GetValue(line)).ProgressImage = NewObject(field, line.transform, true, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            }

            // The next level's gain is a Text "nextValue" under the line. Its rect is what the
            // controller's field takes.
            BootScenes.Set(line, "nextValueTextRectTransform", Label(line.gameObject, "nextValue").rectTransform);
            return line;
        }

        /// <summary>The window's ad button: the button it drives.</summary>
        private static void Ads(Component window)
        {
            // The ad button is a child named "adsButton", with a Button and an AdsButton
            // component, under the window.
            BootScenes.Set(window, "adsButton", NewObject("adsButton", window.transform, true, typeof(RectTransform), typeof(Button), typeof(AdsButton)).GetComponent<AdsButton>());
        }

        /// <summary>The counter's clip repeats while a line grows, the finish clip ends it.</summary>
        private static void Clips(Component window)
        {
            // The counter clip is a tenth of a second long and the finish clip half a second long.
            BootScenes.Set(window, "upgradeCounterAudioClip", new AudioClip { name = "upgradeCounter", length = 0.1f });
            BootScenes.Set(window, "upgradeFinishAudioClip", new AudioClip { name = "upgradeFinish", length = 0.5f });
        }

        private static void Button(GameObject parent, string name, Action click)
        {
            // The button object bears the given name, often a method's name, so a path such as
            // ".../OnClick" can click it. The listener calls the action each time.
            NewObject(name, parent.transform, true, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => click());
        }
    }
}
