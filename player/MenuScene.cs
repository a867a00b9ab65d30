// The start's copy of the "menu" scene, which is not written as a scene file: the lobby's root
// objects and the values that the scene sets on them; SceneFiller fills the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using ClientSideTutorials.Scripts.GameStateChecker;
using MiniGame;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static partial class MenuScene
    {
        /// <summary>The panels that WindowManager opens by type, and the class each panel's object holds.</summary>
        private static readonly (PanelType type, Type panel)[] ManagedPanels =
        {
            (PanelType.UserPanel, typeof(UserPanel)),
            (PanelType.CharacterSelectionPanel, typeof(CharacterSelectionPanel)),
            (PanelType.MatchGamePanel, typeof(MatchGamePanel)),
            (PanelType.SettingsPanel, typeof(SettingsPanel)),
            (PanelType.ArmoryPanel, typeof(ArmoryPanel)),
            (PanelType.LibraryPanel, typeof(LibraryPanel)),
            (PanelType.SocialboardPanel, typeof(SocialBoardPanel)),
            (PanelType.QuestsPanel, typeof(QuestsPanel)),
            (PanelType.ShopPanel, typeof(ShopPanel)),
            (PanelType.StatisticsPanel, typeof(StatisticsPanel)),
            (PanelType.SpectatorPanel, typeof(SpectatorPanel)),
            (PanelType.RedeemPanel, typeof(RedeemPanel)),
            (PanelType.ShopClothesPanel, typeof(ShopClothesPanel)),
        };

        /// <summary>The other windows that WindowManager finds by their class.</summary>
        private static readonly Type[] OtherPanels =
        {
            typeof(OpenChestPanel), typeof(CharacterUpgradeBlock), typeof(OffersPopupPanel), typeof(WorkshopPanel),
            typeof(MinerInfoPanel), typeof(ChooseFriendPanel), typeof(CharacterInfoPanel), typeof(ChooseChestPanel),
            typeof(GrantRewardChestPanel), typeof(PremiumPopupWindow), typeof(ChangeNameWindow),
            typeof(CharacterEquipmentPanel), typeof(ConsumableItemsPanel), typeof(MatchingInfoPanel),
            typeof(StartDeathMatchForestTutorialWindow), typeof(StartCapturePointTutorialWindow),
            typeof(StartWaterDefenceTutorialWindow), typeof(MinerPopupWindow),
        };

        /// <summary>
        /// Builds the whole menu scene in code, in a fixed order. Resources come first, then the
        /// canvas and the other roots, all inactive, then the panels and their references, then the
        /// shop, social and inventory parts. After that come one SceneFiller pass over the roots,
        /// the wiring that reads filled objects, and the step tutorial. The roots are activated
        /// last, so no component wakes before its references are set.
        /// </summary>
        public static void Load()
        {
            // Registered before anything else, so the notification prefabs exist before any object
            // below is made.
            RegisterResources();

            // A root with no parent. NewObject leaves such an object inactive whatever its flag
            // says, so the canvas and the other roots stay off until the activation loop at the
            // end.
            GameObject canvas = NewObject("Canvas", null, false, typeof(RectTransform), typeof(Canvas), typeof(WindowManager));
            GameObject eventSystem = NewObject("EventSystem", null, true, typeof(EventSystem));
            GameObject notifications = NewObject("Notifications", canvas.transform, true, typeof(RectTransform), typeof(NotificationViewManager));
            GameObject currency = NewObject(nameof(CurrencyDisplay), canvas.transform, true, typeof(RectTransform), typeof(CanvasGroup), typeof(CurrencyDisplay));
            GameObject userInfo = NewObject(nameof(UserInfoDisplay), canvas.transform, true, typeof(RectTransform), typeof(UserInfoDisplay));
            GameObject friendsOverlay = NewObject(nameof(FriendsOverlayPanel), canvas.transform, true, typeof(RectTransform), typeof(FriendsOverlayPanel));
            // The matching view carries its own Canvas, which both its controller and its fade use
            // and which is disabled once they are wired.
            GameObject matching = NewObject(nameof(MatchingUIController), canvas.transform, true, typeof(RectTransform), typeof(Canvas), typeof(FadeController), typeof(MatchingUIController));
            // The back end's controllers that work for the lobby.
            GameObject lobbyControllers = NewObject("LobbyControllers", null, true, typeof(PlayFabMinerCtrl));
            GameObject buttonPrefabs = NewObject(nameof(GameButtonPrefabs), null, true, typeof(GameButtonPrefabs));
            BootScenes.Set(buttonPrefabs.GetComponent<GameButtonPrefabs>(), "charcaterLobbyHandlerPrefab", Prefab("CharacterLobbyHandler", typeof(UnityEngine.UI.Button), typeof(CharacterLobbyHandler)));
            GameObject tutorials = NewObject(nameof(DynamicTutorialsController), null, true, typeof(DynamicTutorialsController));

            // Makes one entry per ManagedPanels row, in that order; WindowManager later receives
            // this list as its managed panels.
            var managed = new List<PanelTypeEntry>();
            foreach ((PanelType type, Type panel) in ManagedPanels)
            {
                // Only the login panel is created active; every other managed panel starts hidden.
                bool root = type == PanelType.UserPanel;
                // Each panel object is named after its PanelType, for example MatchGamePanel. The
                // tutorial later finds buttons by paths such as MatchGamePanel/OnShop, so these
                // names are part of the layout.
                GameObject go = NewObject(type.ToString(), canvas.transform, root, typeof(RectTransform), panel);
                var entry = new PanelTypeEntry { type = type, panelGameObject = go };
                if (root)
                {
                    // The login panel only hides its canvas, so that it goes on running under the lobby.
                    entry.canvas = go.AddComponent<Canvas>();
                    // The controller comes from UserPanelAnimator, with its login and creation
                    // bool states on layer 1.
                    go.AddComponent<Animator>().runtimeAnimatorController = UserPanelAnimator();
                    BootScenes.Set(go.GetComponent<UserPanel>(), "panelCanvas", entry.canvas);
                    // The recovery email window starts inactive under the login panel.
                    NewObject("recoveryEmailWindow", go.transform, false, typeof(RectTransform), typeof(RecoveryEmailWindow));
                }

                managed.Add(entry);
            }

            // The hero lists: the lobby's, and the one that character selection grants new heroes from.
            GameObject matchPanel = managed.Find(e => e.type == PanelType.MatchGamePanel).panelGameObject;
            // This CharactersPanel sits on the match panel; a second one, set to granting new
            // heroes, goes on the selection panel below.
            GameObject lobbyList = NewObject(nameof(CharactersPanel), matchPanel.transform, true, typeof(RectTransform), typeof(CharactersPanel));
            // The block of a hero that is free this week, with the time until the rotation changes.
            BootScenes.Set(lobbyList.GetComponent<CharactersPanel>(), "freeCharacterObject",
                NewObject("freeCharacterObject", lobbyList.transform, false, typeof(RectTransform), typeof(FreeCharactersTimer)));
            // The clothes shop button's badge: new clothes of the catalog.
            GameObject badges = NewObject("clothesNotifications", matchPanel.transform, true, typeof(RectTransform), typeof(GetablePanelNotificationBlock), typeof(CraftablePanelNotificationBlock), typeof(PanelsNotificationsHandler));
            // For the new-item badge, clothes entries of type Clothes-Hat count for this block.
            BootScenes.Set(badges.GetComponent<GetablePanelNotificationBlock>(), "elementTypes", new[] { new ElementTypes { name = "clothes", typesNames = new[] { "Clothes-Hat" } } });
            // ... and clothes whose parts are all collected, ready to craft.
            Label(badges, "craftIcon").text = "craft";
            // The craft block's icon is found by name, so the craftIcon label must be created
            // first, as it is on the line above.
            BootScenes.Set(badges.GetComponent<CraftablePanelNotificationBlock>(), "elementTypes", new[] { new ElementTypes { name = "clothes", typesNames = new[] { "Clothes-Cloak" }, notificationIconObject = badges.transform.Find("craftIcon").gameObject } });
            // The handler gets both blocks in a list, the get block first and the craft block
            // second, and its own notificationIcon below.
            BootScenes.Set(badges.GetComponent<PanelsNotificationsHandler>(), "notificationsBlocks", new List<PanelNotificationBlock> { badges.GetComponent<GetablePanelNotificationBlock>(), badges.GetComponent<CraftablePanelNotificationBlock>() });
            Label(badges, "notificationIcon").text = "new";
            BootScenes.Set(badges.GetComponent<PanelsNotificationsHandler>(), "notificationIcon", badges.transform.Find("notificationIcon").gameObject);
            GameObject selection = managed.Find(e => e.type == PanelType.CharacterSelectionPanel).panelGameObject;
            var grantList = NewObject(nameof(CharactersPanel), selection.transform, true, typeof(RectTransform), typeof(CharactersPanel)).GetComponent<CharactersPanel>();
            // Set to GrantNewCharacter, so this list serves granting new heroes; the selection
            // panel holds it in charactersPanel.
            BootScenes.Set(grantList, "panelState", CharactersPanelState.GrantNewCharacter);
            BootScenes.Set(selection.GetComponent<CharacterSelectionPanel>(), "charactersPanel", grantList);
            BootScenes.Set(selection.GetComponent<CharacterSelectionPanel>(), "infoPanelPrefab", Prefab(nameof(CharacterInfoPanel), typeof(CharacterInfoPanel)));

            SettingsTabs(managed.Find(e => e.type == PanelType.SettingsPanel).panelGameObject);

            // Each OtherPanels type becomes an inactive object named after the type's simple name.
            // Its entry has no PanelType set, so later code finds these entries by object name,
            // such as MinerInfoPanel.
            var others = OtherPanels
                .Select(panel => new PanelTypeEntry { panelGameObject = NewObject(panel.Name, canvas.transform, false, typeof(RectTransform), panel) })
                .ToList();
            // The chests object is appended to the other panels too, though it lives under the
            // match panel and is created active.
            others.Add(new PanelTypeEntry { panelGameObject = LobbyChests(matchPanel) });
            // The miner's window waits open with its content hidden; the lobby's miner button opens it.
            GameObject minerInfo = others.Find(e => e.panelGameObject.name == nameof(MinerInfoPanel)).panelGameObject;
            // One miner prefab is shared by the info panel and the pop-up.
            GameObject minerPrefab = Prefab("Miner", typeof(Animator), typeof(MinerUIHandler));
            BootScenes.Set(minerInfo.GetComponent<MinerInfoPanel>(), "minerPrefab", minerPrefab);
            GameObject minerPopup = others.Find(e => e.panelGameObject.name == nameof(MinerPopupWindow)).panelGameObject;
            BootScenes.Set(minerPopup.GetComponent<MinerPopupWindow>(), "minerPrefab", minerPrefab);
            // Activated after its prefab is set; it was created inactive like the other entries.
            minerInfo.SetActive(true);
            NewObject(nameof(MinerLobbyButton), matchPanel.transform, true, typeof(RectTransform), typeof(MinerLobbyButton));

            // The pop-ups that WindowManager queues: the change-name prompt at login, the water defence tutorial's offer,
            // a won match's chest, the miner for sale and the active miner's part.
            GameObject changeName = others.Find(e => e.panelGameObject.name == nameof(ChangeNameWindow)).panelGameObject;
            GameObject waterDefence = others.Find(e => e.panelGameObject.name == nameof(StartWaterDefenceTutorialWindow)).panelGameObject;
            GameObject grantChest = others.Find(e => e.panelGameObject.name == nameof(GrantRewardChestPanel)).panelGameObject;
            // Each window gets its id, show moment and priority, with a queue size of 1. For
            // example, the change-name window is checked at login with priority 1, and the reward
            // chest is checked when the match panel is viewed, with priority 0.
            foreach ((GameObject window, string id, WindowShowMoment moment, int priority) in new[]
            {
                (changeName, "ChangeNameWindow", WindowShowMoment.ShowAtLogin, 1),
                (waterDefence, "StartWaterDefenceTutorialWindow", WindowShowMoment.ShowAtEnterMatchPanel, 2),
                (grantChest, "GrantRewardChestPanel", WindowShowMoment.ShowAtViewMatchPanel, 0),
                (minerPopup, "MinerPopupWindow", WindowShowMoment.ShowAtLogin, 0),
                (minerInfo, "MinerInfoPanel", WindowShowMoment.ShowAtLogin, 0),
            })
            {
                ManagedWindow(window, id, moment, priority, 1);
            }

            BootScenes.Set(changeName.GetComponent<ChangeNameWindow>(), "levelToCheck", 1);
            // The reward chest's fade is an Image child of its own window.
            BootScenes.Set(grantChest.GetComponent<GrantRewardChestPanel>(), "fade", NewObject("fade", grantChest.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>());
            // The hero upgrade window's rank badge, with no markers of the rank's tier progress.
            GameObject upgradeBlock = others.Find(e => e.panelGameObject.name == nameof(CharacterUpgradeBlock)).panelGameObject;
            // The rank badge prefab gets one StarPositions entry with an empty Transform array, so
            // the tier progress has no positions to place.
            var rank = Prefab("Rank", typeof(Animator), typeof(Assets.Scripts.UI.ResultScreen.UIRankHandler)).GetComponent<Assets.Scripts.UI.ResultScreen.UIRankHandler>();
            rank.rankTierProgressPositions = new[] { new Assets.Scripts.UI.ResultScreen.UIRankHandler.StarPositions { positions = new Transform[0] } };
            GameObject rankGetter = NewObject("rankGetter", upgradeBlock.transform, true, typeof(RectTransform), typeof(RankGetter));
            BootScenes.Set(rankGetter.GetComponent<RankGetter>(), "prefab", rank);
            // The upgrade window reaches the badge through the rankGetter child, which holds the
            // prefab.
            BootScenes.Set(upgradeBlock.GetComponent<CharacterUpgradeBlock>(), "rankGetter", rankGetter.GetComponent<RankGetter>());
            // The match panel's recommendations: a hero's upgrade to start or to speed up, shown on the hero upgrade window.
            var recommendations = NewObject(nameof(UI.UGUI.Recommendations.RecommendationsController), matchPanel.transform, true, typeof(RectTransform), typeof(UI.UGUI.Recommendations.RecommendationsController)).GetComponent<UI.UGUI.Recommendations.RecommendationsController>();
            BootScenes.Set(recommendations, "changeTimeInterval", 5f);
            GameObject recommendationPanel = NewObject("recommendationUiPanel", recommendations.transform, true, typeof(RectTransform), typeof(Animator), typeof(UI.UGUI.Recommendations.RecommendationUIPanel));
            // The recommendation panel's ads button is a child carrying both Button and AdsButton.
            BootScenes.Set(recommendationPanel.GetComponent<UI.UGUI.Recommendations.RecommendationUIPanel>(), "adsButton", NewObject("adsButton", recommendationPanel.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Button), typeof(AdsButton)).GetComponent<AdsButton>());
            BootScenes.Set(recommendations, "recommendationUiPanel", recommendationPanel.GetComponent<UI.UGUI.Recommendations.RecommendationUIPanel>());
            // There is a single panel entry, the hero upgrade window, with the speed-up
            // recommendation listed before the upgrade one.
            BootScenes.Set(recommendations, "recommendationPanels", new[]
            {
                new UI.UGUI.Recommendations.RecommendationPanelInfo
                {
                    RecomendationPanel = upgradeBlock,
                    RecomendationConfigs = new ScriptableObject[] { ScriptableObject.CreateInstance<UI.UGUI.Recommendations.UpgradeHeroSpeedUpRecommendation>(), ScriptableObject.CreateInstance<UI.UGUI.Recommendations.UpgradeHeroRecommendation>() },
                },
            });
            // Set up before the fill, so the teacher and step objects are filled with the roots.
            DynamicTutorials(tutorials.GetComponent<DynamicTutorialsController>(), canvas);

            // The selected hero's loadout is shown on the lobby, under the hero.
            others.Find(e => e.panelGameObject.name == nameof(CharacterEquipmentPanel)).panelGameObject.SetActive(true);

            var windowManager = canvas.GetComponent<WindowManager>();
            // This list holds five windows here. Social appends the season and quest reward
            // windows to the same list through FindField, so Social must run after this line.
            BootScenes.Set(windowManager, "managedWindows", new List<GameObject> { changeName, waterDefence, grantChest, minerPopup, minerInfo });
            // The manager gets the panel lists, the event system and the main canvas made above.
            BootScenes.Set(windowManager, "managedPanels", managed);
            BootScenes.Set(windowManager, "otherPanels", others);
            BootScenes.Set(windowManager, "eventSystem", eventSystem.GetComponent<EventSystem>());
            BootScenes.Set(windowManager, "mainCanvas", canvas.GetComponent<Canvas>());
            // Both the matching controller and its fade refer to the matching object's own Canvas,
            // not the main one.
            BootScenes.Set(matching.GetComponent<MatchingUIController>(), "parentCanvas", matching.GetComponent<Canvas>());
            BootScenes.Set(matching.GetComponent<FadeController>(), "rootCanvas", matching.GetComponent<Canvas>());
            // Only the Canvas component is disabled, not its object, so the matching view is
            // hidden while its object stays active.
            matching.GetComponent<Canvas>().enabled = false;
            BootScenes.Set(notifications.GetComponent<NotificationViewManager>(), "notificationsPanel", notifications);
            // The currency display lists two codes, MO and GD, each with its own label child named
            // after the code.
            BootScenes.Set(currency.GetComponent<CurrencyDisplay>(), "currencies", new[]
            {
                new CurrencyDisplay.CurrencyLabel { currencyCode = "MO", label = Label(currency, "MO") },
                new CurrencyDisplay.CurrencyLabel { currencyCode = "GD", label = Label(currency, "GD") },
            });

            // The tips shower changes tips by itself and copies its tips from a TipsCtrl prefab.
            var tips = NewObject(nameof(TipsShower), canvas.transform, true, typeof(RectTransform), typeof(TipsShower)).GetComponent<TipsShower>();
            tips.autoChange = true;
            tips.tipsCtrlPrefab = Prefab(nameof(TipsCtrl), typeof(TipsCtrl));
            // Select's index sets the minimum level. The first three keys have i of 0, 1 and 2,
            // which gives 0. tip_seasons has i of 3, which gives 10. Every tip has a maximum level
            // of 100.
            tips.tipsCtrlPrefab.GetComponent<TipsCtrl>().tips = new[] { "tip_heroes", "tip_chests", "tip_workshop", "tip_seasons" }
                .Select((text, i) => new TipsCtrl.Tip { text = text, conditions = new[] { new TipsCtrl.Tip.TipConditions { minPlayerLevel = i < 3 ? 0 : 10, maxPlayerLevel = 100 } } })
                .ToArray();
            GameObject miniGame = NewObject(nameof(MiniGame), canvas.transform, true, typeof(RectTransform), typeof(MiniGameCreator));
            // The mini game prefab is built and filled on its own by MiniGamePrefab before the
            // creator stores it.
            BootScenes.Set(miniGame.GetComponent<MiniGameCreator>(), "miniGamePrefab", MiniGamePrefab());

            GameObject cards = NewObject(nameof(UICardsCache), canvas.transform, true, typeof(RectTransform), typeof(UICardsCache));
            // The cache gets an empty array, so it has no card backs.
            BootScenes.Set(cards.GetComponent<UICardsCache>(), "cardBacksPrefabs", new CardBackGraphicHandler[0]);
            // The cache's Card prefab carries a Button as well as CardUIHandler.
            BootScenes.Set(cards.GetComponent<UICardsCache>(), "cardPrefab", Prefab("Card", typeof(UnityEngine.UI.Button), typeof(CardUIHandler)).GetComponent<CardUIHandler>());
            GameObject factory = NewObject(nameof(UIFactory), null, true, typeof(UIFactory));
            var buttonsConfig = ScriptableObject.CreateInstance<UI.Configs.UIButtonsFactoryConfig>();
            buttonsConfig.ComponentsConfig = ScriptableObject.CreateInstance<UI.Configs.UIComponentsConfig>();
            buttonsConfig.UnlockableItemsConfig = ScriptableObject.CreateInstance<UI.Configs.UnlockableItemsConfig>();
            BootScenes.Set(factory.GetComponent<UIFactory>(), "buttonsFactoryConfig", buttonsConfig);
            // One graphic set of simple sprites with two item ids, each of which Graphics maps to
            // a blank Image prefab.
            BootScenes.Set(factory.GetComponent<UIFactory>(), "graphicSets", new[] { Graphics(UIFactory.GraphicType.SimpleSprite, "Chest_basic", "Chest_basic-gold") });
            // These builders need the managed and other lists to be complete. Social also needs
            // the manager's managed windows already set. ModeCarousel returns the carousel, which
            // gets its tile after the fill.
            LoadShop(canvas, managed);
            Social(canvas, managed, others, windowManager);
            InventoryWindows(canvas, matchPanel, factory.GetComponent<UIFactory>(), tutorials.GetComponent<DynamicTutorialsController>());
            MapSelectorBannerHolder carousel = ModeCarousel(matchPanel);
            FriendsToInvite(others.Find(e => e.panelGameObject.name == nameof(ChooseFriendPanel)).panelGameObject);

            // Only these objects are roots and everything else hangs under them; canvas comes last
            // in both the fill and the activation.
            GameObject[] roots = { eventSystem, lobbyControllers, buttonPrefabs, tutorials, factory, canvas };
            // One fill pass over all roots comes before the wiring below. That wiring reads
            // objects this method does not create, such as the match panel's matchButtonController
            // and the tile's Animator.
            SceneFiller.Fill(roots);
            // The match types' tile (of the map selector and of the carousel): its buttons call it, its animator has a controller (with no clips here).
            GameObject tile = Prefab(nameof(MatchTypeUIHandler), typeof(MatchTypeUIHandler));
            // With true, GetComponentInChildren also searches inactive children; the Animator it
            // finds gets an empty controller.
            tile.GetComponentInChildren<Animator>(true).runtimeAnimatorController = new RuntimeAnimatorController();
            MatchButtonController matchButtons = matchPanel.GetComponent<MatchGamePanel>().matchButtonController;
            // The same tile prefab is the handler prefab of both the map selector and the mode
            // carousel.
            BootScenes.Set(matchButtons.GetComponentInChildren<MapSelectorPanel>(true), "handlerPrefab", tile.GetComponent<MatchTypeUIHandler>());
            BootScenes.Set(carousel, "handlerPrefab", tile.GetComponent<MatchTypeUIHandler>());
            // The match panel's buttons, each wired to its handler and in the match buttons' group.
            foreach ((string button, Action press) in new (string, Action)[]
            {
                ("matchButton", matchButtons.OnMatchGame), ("startButton", matchButtons.OnStartBtn),
                ("readyButton", matchButtons.OnReadyBtn), ("notReadyButton", matchButtons.OnNotReadyBtn),
            })
            {
                // For each row, reads the handler field named like the button (for example
                // readyButton) from the controller. It puts that handler in the MatchButtons group
                // and makes its inner button's click call the row's method.
                var handler = (ClientMigration.PunishSystem.InteractiveButtonHandler)BootScenes.FindField(typeof(MatchButtonController), button).GetValue(matchButtons);
                // They follow the state that the controller works out for the match buttons' group.
                BootScenes.Set(handler, "group", ClientMigration.PunishSystem.InteractiveButtonHandler.InteractiveButtonGroup.MatchButtons);
                ((UnityEngine.UI.Button)BootScenes.FindField(handler.GetType(), "button").GetValue(handler)).onClick.AddListener(() => press());
            }
            // Comes after the fill because it finds objects by path under the canvas, such as
            // MatchGamePanel/OnShop and the combat tutorial window, and those must exist by then.
            LobbyTutorial(canvas, tutorials);
            foreach (GameObject root in roots)
            {
                // Activation is last, once every reference above is set.
                BootScenes.Activate(root);
            }
        }

        /// <summary>The lobby's dynamic tutorials: the teacher on the canvas, and the map selector's mode change tutorial.</summary>
        private static void DynamicTutorials(DynamicTutorialsController controller, GameObject canvas)
        {
            // The teacher object starts inactive under the canvas, with a cloudText label.
            GameObject teacher = NewObject("Teacher", canvas.transform, false, typeof(RectTransform));
            BootScenes.Set(controller, "teachers", new[]
            {
                new UITeacher { TeacherType = TeacherType.SelectHeroTeacher, TeacherObject = teacher, TeacherCloudText = Label(teacher, "cloudText") },
            });
            // One dynamic tutorial with one step: the step shows the teacher with
            // tutorial_mode_change, and the controller holds only this tutorial.
            GameObject modeChange = NewObject("ModeChangeTutorial", controller.transform, true, typeof(DynamicTutorial), typeof(ShowTeacherWithTextDynamicTutorialStep));
            var step = modeChange.GetComponent<ShowTeacherWithTextDynamicTutorialStep>();
            BootScenes.Set(step, "stepId", DynamicTutorialStepType.ModeChange_01);
            BootScenes.Set(step, "localization", "tutorial_mode_change");
            BootScenes.Set(modeChange.GetComponent<DynamicTutorial>(), "tutorialType", DynamicTutorialType.ModeChange_01);
            BootScenes.Set(modeChange.GetComponent<DynamicTutorial>(), "steps", new DynamicTutorialStep[] { step });
            BootScenes.Set(controller, "tutorials", new List<DynamicTutorial> { modeChange.GetComponent<DynamicTutorial>() });
        }

        /// <summary>The lobby's chests: the chests panel (closed) with a slot template, and the buttons that buy a chest of a type.</summary>
        private static GameObject LobbyChests(GameObject matchPanel)
        {
            GameObject chests = NewObject(nameof(MatchPanelChestsUIHandler), matchPanel.transform, true, typeof(RectTransform), typeof(MatchPanelChestsUIHandler));
            // The chests panel is created inactive, then found again by name to be stored.
            NewObject("chestsPanel", chests.transform, false, typeof(RectTransform));
            BootScenes.Set(chests.GetComponent<MatchPanelChestsUIHandler>(), "chestsPanel", chests.transform.Find("chestsPanel").gameObject);
            BootScenes.Set(chests.GetComponent<MatchPanelChestsUIHandler>(), "chestSlotPrefab", Prefab("ChestSlot", typeof(UnityEngine.UI.Button), typeof(ChestUIHandler)).GetComponent<ChestUIHandler>());
            var preview = NewObject(nameof(ChestsPreviewPanelUIHandler), chests.transform, true, typeof(RectTransform), typeof(ChestsPreviewPanelUIHandler)).GetComponent<ChestsPreviewPanelUIHandler>();
            // Makes one buy button per chest type, named after the type, for example ChestBasic.
            // Each listener passes that button's own ChestUIBtnType to OnBuyButton.
            foreach (ChestType type in new[] { ChestType.ChestBasic, ChestType.ChestGold })
            {
                var button = NewObject(type.ToString(), preview.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Button), typeof(ChestUIBtnType));
                button.GetComponent<ChestUIBtnType>().ChestType = type;
                button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => preview.OnBuyButton(button.GetComponent<ChestUIBtnType>()));
            }

            // Load adds the returned object to the other panels.
            return chests;
        }

        /// <summary>The factory's graphics of a type: a blank picture for each item id.</summary>
        private static UIFactory.GraphicSet Graphics(UIFactory.GraphicType type, params string[] itemIds)
        {
            // Each id becomes one ItemGraphic with its own Image prefab named after the id.
            // Chest_basic and Chest_basic-gold give two entries, in that order.
            return new UIFactory.GraphicSet
            {
                type = type,
                items = itemIds.Select(id => new UIFactory.ItemGraphic { itemId = id, prefab = Prefab(id, typeof(UnityEngine.UI.Image)) }).ToArray(),
            };
        }

        /// <summary>
        /// The lobby's social objects: the party's slots and invitations, the quests' button, the
        /// public and room chats in the friends overlay, the player info window with its report
        /// window, the rows of the statistics' and quests' lists, the matching panel's time bar and
        /// loading screens, the season rewards' window and the cards it shows, and the quest rewards' window.
        /// </summary>
        private static void Social(GameObject canvas, List<PanelTypeEntry> managed, List<PanelTypeEntry> others, WindowManager windowManager)
        {
            // Local lookup of a managed panel's object by its type.
            GameObject Panel(PanelType type) => managed.Find(e => e.type == type).panelGameObject;
            NewObject(nameof(MatchSlotsHolder), Panel(PanelType.MatchGamePanel).transform, true, typeof(RectTransform), typeof(MatchSlotsHolder));
            NewObject(nameof(QuestsBlockButton), Panel(PanelType.MatchGamePanel).transform, true, typeof(RectTransform), typeof(QuestsBlockButton));
            GameObject invitations = NewObject(nameof(InvitationsPanel), canvas.transform, true, typeof(RectTransform), typeof(InvitationsPanel));
            invitations.GetComponent<InvitationsPanel>().badge = Prefab("InviteBadge", typeof(InviteHandler));
            // Found by name: Load created the overlay under the canvas as FriendsOverlayPanel, so
            // that name must not change.
            Transform overlay = canvas.transform.Find(nameof(FriendsOverlayPanel));
            foreach (string chat in new[] { "PublicChatPanel", "RoomChatPanel" })
            {
                // The chat class is looked up by its full name in the UI.UGUI namespace of the
                // assembly that holds ChatPanelBase, so each name in the array must match a class
                // there.
                Type type = typeof(ChatPanelBase).Assembly.GetType("UI.UGUI." + chat);
                GameObject panel = NewObject(chat, overlay, true, typeof(RectTransform), type);
                // Each chat gets a message input child and two message prefabs, one for other
                // players' messages and one for local ones.
                NewObject("messageInput", panel.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.InputField));
                BootScenes.Set(panel.GetComponent(type), "messagePrefab", Prefab("Message", typeof(FrontendChatMessageUIHandler)));
                BootScenes.Set(panel.GetComponent(type), "messageLocalPrefab", Prefab("LocalMessage", typeof(FrontendChatMessageUIHandler)));
            }

            // The rank badge shown by the player info window and the statistics: one layout of no star places.
            var badge = Prefab("RankBadge", typeof(ScaleTweenerReplace), typeof(Assets.Scripts.UI.ResultScreen.UIRankHandler)).GetComponent<Assets.Scripts.UI.ResultScreen.UIRankHandler>();
            // The chained assignment makes starPositions and rankTierProgressPositions one array
            // instance, so a change to one shows in the other.
            badge.starPositions = badge.rankTierProgressPositions = new[] { new Assets.Scripts.UI.ResultScreen.UIRankHandler.StarPositions { positions = new Transform[0] } };
            GameObject userInfo = NewObject(nameof(UserInfoPanel), canvas.transform, true, typeof(RectTransform), typeof(UserInfoPanel));
            GameObject report = NewObject("reportWindow", userInfo.transform, true, typeof(RectTransform), typeof(ReportPlayerWindow));
            report.GetComponent<ReportPlayerWindow>().checkmarkOptionPrefab = Prefab(nameof(CheckMarkOption), typeof(CheckMarkOption));

            // The same badge prefab serves the player info window and the statistics. Each gets
            // its own rankGetter child, and the owner's component type is chosen by comparing the
            // owner to userInfo.
            foreach (GameObject owner in new[] { userInfo, Panel(PanelType.StatisticsPanel) })
            {
                GameObject getter = NewObject("rankGetter", owner.transform, true, typeof(RectTransform), typeof(RankGetter));
                BootScenes.Set(getter.GetComponent<RankGetter>(), "prefab", badge);
                BootScenes.Set(owner.GetComponent(owner == userInfo ? typeof(UserInfoPanel) : typeof(StatisticsPanel)), "rankGetter", getter.GetComponent<RankGetter>());
            }

            var statistics = Panel(PanelType.StatisticsPanel).GetComponent<StatisticsPanel>();
            statistics.rankRatingEntryPrefab = Prefab("RankRatingEntry", typeof(RankRatingEntryUIHandler));
            // The season reward window is an active child of the statistics panel.
            statistics.seasonRewardWindow = NewObject("seasonRewardWindow", statistics.transform, true, typeof(RectTransform), typeof(SeasonRewardPanel));

            GameObject quests = Panel(PanelType.QuestsPanel);
            // This quest prefab is shared by the quests panel and the quest reward window.
            GameObject quest = Prefab("Quest", typeof(QuestsUIHandler));
            // These children are looked up by name on the prefab after Prefab has filled it.
            // transform.Find gives null for an absent child, and the access to gameObject then
            // throws.
            quest.transform.Find("contentPos").gameObject.AddComponent<UnityEngine.UI.Image>();
            quest.transform.Find("swapButton").gameObject.AddComponent<UnityEngine.UI.Button>();
            quest.transform.Find("adsButton").gameObject.AddComponent<UnityEngine.UI.Button>();
            BootScenes.Set(quests.GetComponent<QuestsPanel>(), "questPrefab", quest);
            // Three empty positions, position0 to position2, active under the quests panel.
            BootScenes.Set(quests.GetComponent<QuestsPanel>(), "positions", Enumerable.Range(0, 3).Select(i => NewObject("position" + i, quests.transform, true).transform).ToList());

            var matchingInfo = others.Find(e => e.panelGameObject.name == nameof(MatchingInfoPanel)).panelGameObject.GetComponent<MatchingInfoPanel>();
            GameObject bar = NewObject("progress", matchingInfo.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Image));
            // sprites = { ... } is a collection initializer, so the Image is added to the list the
            // new ProgresSprites already holds rather than to a new list.
            matchingInfo.progresSprites.Add(new ProgresSprites { sprites = { bar.GetComponent<UnityEngine.UI.Image>() } });
            // Makes one entry per MatchType value, in Enum.GetValues order, with the prefab name
            // LoadingScreen followed by the value's name.
            BootScenes.Set(matchingInfo, "matchTypeImages", ((Core.Matchmaking.MatchType[])Enum.GetValues(typeof(Core.Matchmaking.MatchType)))
                .Select(type => new MatchTypeImageInfo { MatchType = type, PrefabName = "LoadingScreen" + type }).ToArray());

            GameObject seasonRewards = NewObject(nameof(ClaimSeasonRewardsPanel), canvas.transform, false, typeof(RectTransform), typeof(Animator), typeof(ClaimSeasonRewardsPanel));
            // Unlike the pop-ups in Load, these two reward windows show with a queue of up to 10.
            ManagedWindow(seasonRewards, "SeasonRewards", WindowShowMoment.ShowAtViewMatchPanel, 0, 10);
            BootScenes.Set(seasonRewards.GetComponent<ClaimSeasonRewardsPanel>(), "seasonRewardCardPrefab", Prefab("SeasonRewardCard", typeof(Assets.Scripts.Common.InventoryItem.SeasonRewardPlaceholderHandler)));

            // The quests that a match moved, shown back in the lobby with their progress, and the claim of those finished.
            GameObject questRewards = NewObject(nameof(QuestRewardPanel), canvas.transform, false, typeof(RectTransform), typeof(Animator), typeof(QuestRewardPanel));
            ManagedWindow(questRewards, "QuestRewards", WindowShowMoment.ShowAtViewMatchPanel, 0, 10);
            // Reuses the quest prefab from the quests panel.
            BootScenes.Set(questRewards.GetComponent<QuestRewardPanel>(), "questsPrefab", quest);
            ((List<GameObject>)BootScenes.FindField(typeof(WindowManager), "managedWindows").GetValue(windowManager)).AddRange(new[] { seasonRewards, questRewards });
        }

        /// <summary>A pop-up that WindowManager queues: its id, the moment that it is checked at, its priority and the size of the queue up to which it shows.</summary>
        private static void ManagedWindow(GameObject window, string id, WindowShowMoment moment, int priority, int maxStackSize)
        {
            // Finds the window's IManageableWindow component; the four fields are then set on that
            // component.
            Component component = window.GetComponent<IManageableWindow>() as Component;
            BootScenes.Set(component, "windowId", id);
            BootScenes.Set(component, "showMoment", moment);
            BootScenes.Set(component, "windowPriority", priority);
            BootScenes.Set(component, "maxWindowsStackSizeToShow", maxStackSize);
        }

        /// <summary>The windows that the lobby loads by path, as the build's Resources folder holds them.</summary>
        private static void RegisterResources()
        {
            // Each notification path is registered with a prefab named after the part after its
            // last slash, so a/b/View gives View. A path with no slash keeps its whole string,
            // because LastIndexOf then returns -1.
            foreach (string path in new[]
            {
                NotificationViewManager.DEFAULT_NOTIFICATION_VIEW_PREFAB_RESOURCE,
                NotificationViewManager.OLD_NOTIFICATION_VIEW_PREFAB_RESOURCE,
                NotificationViewManager.OLD_VERSION_VIEW_PREFAB_RESOURCE,
                NotificationViewManager.GUEST_ONLY_LOGOUT_VIEW_PREFAB_RESOURCE,
            })
            {
                Resources.Register(path, Prefab(path.Substring(path.LastIndexOf('/') + 1), typeof(NotificationViewHandler)));
            }

            // The equipment warning offers to equip the heroes by itself.
            Resources.Register(NotificationViewManager.CHECK_EQUIPMENT_VIEW_PREFAB_RESOURCE, Prefab("EquipmentWarningWindow", typeof(NotificationViewHandler), typeof(AutoEquipmentSetter)));
        }

        /// <summary>
        /// The mini game: a player over the space between two walls, [-400, 0] in its platforms' space,
        /// which platforms as wide as that space cross from right to left; the scene's buttons are the
        /// controller's StartGame and ResetGame and the player's Jump.
        /// </summary>
        private static GameObject MiniGamePrefab()
        {
            // Built with Template rather than Prefab, so the fields are set before the single fill
            // below.
            var root = Template("MiniGame", typeof(MiniGameController), typeof(PlatformsManager), typeof(MiniGameUI));
            // The player starts at x -300, inside the span from the left wall at -400 to the right
            // wall at 0, and gets a blank 50 by 50 texture.
            var player = Child(root, "player", new Vector3(-300, 60, 0), typeof(UnityEngine.UI.RawImage), typeof(UI.UGUI.HUD.UIRawImageAnimation), typeof(MiniGamePlayer));
            player.GetComponent<UnityEngine.UI.RawImage>().texture = new Texture2D(50, 50, TextureFormat.ARGB32, false);
            var platforms = root.GetComponent<PlatformsManager>();
            // Platforms are copies of a filled platform prefab and go under platformsParent, at
            // the origin.
            BootScenes.Set(platforms, "platformPrefab", Prefab("platform", typeof(UnityEngine.UI.Image), typeof(MovingPlatform)).GetComponent<MovingPlatform>());
            BootScenes.Set(platforms, "platformsParent", Child(root, "platformsParent", Vector3.zero).transform);
            BootScenes.Set(platforms, "leftWall", Child(root, "leftWall", new Vector3(-400, 0, 0)).transform);
            BootScenes.Set(platforms, "rightWall", Child(root, "rightWall", Vector3.zero).transform);
            BootScenes.Set(root.GetComponent<MiniGameController>(), "accelerationChangeWithScores", 10);
            // The player's physics values, all floats: gravity 1, jump speed 5 and gravity change
            // speed 2.
            foreach ((string field, object value) in new (string, object)[] { ("gravity", 1f), ("jumpSpeed", 5f), ("gravityChangeSpeed", 2f) })
            {
                BootScenes.Set(player.GetComponent<MiniGamePlayer>(), field, value);
            }

            // Filled once its references are set. The StartGame, ResetGame, Jump and gameOverText
            // objects looked up next are not made above, so they are read only after the fill.
            SceneFiller.Fill(root);
            var ui = root.GetComponent<MiniGameUI>();
            BootScenes.Set(ui, "playButton", root.transform.Find("StartGame").gameObject);
            BootScenes.Set(ui, "resetButton", root.transform.Find("ResetGame").gameObject);
            BootScenes.Set(ui, "jumpButton", player.transform.Find("Jump").gameObject);
            root.transform.Find("gameOverText").GetComponent<UnityEngine.UI.Text>().text = "GAME OVER";
            return root;
        }

        /// <summary>
        /// Unlike NewObject, this leaves the child active and gives it a position. The
        /// RectTransform is added before localPosition is set, so the position lands on the
        /// transform the object keeps.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, Vector3 position, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<RectTransform>();
            go.transform.localPosition = position;
            foreach (Type component in components)
            {
                go.AddComponent(component);
            }

            return go;
        }

        /// <summary>The login panel's controller: on its form layer, the sign-in and the sign-up forms open while their bools are set.</summary>
        private static RuntimeAnimatorController UserPanelAnimator()
        {
            var controller = new RuntimeAnimatorController();
            controller.AddBoolState(1, "login", "opened");
            controller.AddBoolState(1, "creation", "opened");
            return controller;
        }

        /// <summary>The settings' tabs: the volumes (sliders wired to their VolumeCtrl) and the region, the linked accounts, the name change.</summary>
        private static void SettingsTabs(GameObject settings)
        {
            var settingsPanel = settings.GetComponent<SettingsPanel>();
            GameObject tab = NewObject("settingsTabPanel", settings.transform, true, typeof(RectTransform));
            // Both volume controls share this one mixer instance.
            var mixer = new UnityEngine.Audio.AudioMixer();
            foreach (string volume in new[] { "musicVolume", VolumeCtrl.FX_VOLUME_NAME })
            {
                // Each volume name gets a slider child named after the parameter. The listener
                // ignores the slider's value and calls OnValueChanged with no argument.
                var control = NewObject(volume, tab.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Slider), typeof(VolumeCtrl)).GetComponent<VolumeCtrl>();
                control.mixer = mixer;
                control.paramName = volume;
                control.GetComponent<UnityEngine.UI.Slider>().onValueChanged.AddListener(value => control.OnValueChanged());
            }

            NewObject(nameof(RegionNameDispalay), tab.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Text), typeof(RegionNameDispalay));

            GameObject accounts = NewObject("accountTabPanel", settings.transform, true, typeof(RectTransform), typeof(LinkAccountPanel));
            var linkPanel = accounts.GetComponent<LinkAccountPanel>();
            linkPanel.createAccPanel = NewObject("createAccPanel", accounts.transform, true, typeof(RectTransform), typeof(CreateSolleTiaAccPanel)).GetComponent<CreateSolleTiaAccPanel>();
            // Makes three linked-account handlers in the order AndroidDeviceAccount,
            // GoogleAccount, SolletiaAccount. Each is named after its type, and its account name
            // key is the type's name.
            linkPanel.linkedAccountHandlers = new[]
            {
                LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount, LinkedAccountUIHandler.LinkedAccountType.GoogleAccount,
                LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount,
            }.Select(type =>
            {
                var handler = NewObject(type.ToString(), accounts.transform, true, typeof(RectTransform), typeof(LinkedAccountUIHandler)).GetComponent<LinkedAccountUIHandler>();
                handler.accountType = type;
                BootScenes.Set(handler, "accountNameKey", type.ToString());
                return handler;
            }).ToArray();

            GameObject changeName = NewObject("changeNameTabPanel", settings.transform, true, typeof(RectTransform), typeof(ChangeNameTabPanel));
            // The three tab objects are stored on the panel only after all of them are built.
            settingsPanel.settingsTabPanel = tab;
            settingsPanel.accountTabPanel = accounts;
            settingsPanel.changeNameTabPanel = changeName;
        }

        /// <summary>A prefab asset of the scene: a template holding the given components, never awake, only copied.</summary>
        private static GameObject Prefab(string name, params Type[] components)
        {
            // Template plus an immediate fill, for prefabs whose references come from the filler
            // alone.
            GameObject prefab = Template(name, components);
            SceneFiller.Fill(prefab);
            return prefab;
        }

        private static GameObject Template(string name, params Type[] components)
        {
            // The object is marked as a prefab before any component is added; a RectTransform and
            // then the listed components follow, in order.
            var prefab = EngineLoop.MarkAsPrefab(new GameObject(name));
            prefab.AddComponent<RectTransform>();
            foreach (Type component in components)
            {
                prefab.AddComponent(component);
            }

            return prefab;
        }

        /// <summary>
        /// The object is switched off before components are added, and Unity runs no Awake or
        /// OnEnable on an inactive object, so these first run on activation with every component
        /// present. It is turned on only when active is true and it has a parent.
        /// NewObject("Canvas", null, false, ...) and NewObject("EventSystem", null, true, ...)
        /// therefore both stay inactive.
        /// </summary>
        private static GameObject NewObject(string name, Transform parent, bool active, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                // worldPositionStays is false, so the local values are kept relative to the new
                // parent.
                go.transform.SetParent(parent, false);
            }

            foreach (Type component in components)
            {
                go.AddComponent(component);
            }

            if (active && parent != null)
            {
                go.SetActive(true);
            }

            return go;
        }

        /// <summary>
        /// Unlike NewObject, the label is created active with its Text and parented directly.
        /// Callers can find it by name later, as Load does with craftIcon.
        /// </summary>
        private static UnityEngine.UI.Text Label(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<UnityEngine.UI.Text>();
        }
    }
}
