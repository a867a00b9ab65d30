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
            typeof(StartWaterDefenceTutorialWindow),
        };

        public static void Load()
        {
            RegisterResources();

            GameObject canvas = NewObject("Canvas", null, false, typeof(RectTransform), typeof(Canvas), typeof(WindowManager));
            GameObject eventSystem = NewObject("EventSystem", null, true, typeof(EventSystem));
            GameObject notifications = NewObject("Notifications", canvas.transform, true, typeof(RectTransform), typeof(NotificationViewManager));
            GameObject currency = NewObject(nameof(CurrencyDisplay), canvas.transform, true, typeof(RectTransform), typeof(CanvasGroup), typeof(CurrencyDisplay));
            GameObject userInfo = NewObject(nameof(UserInfoDisplay), canvas.transform, true, typeof(RectTransform), typeof(UserInfoDisplay));
            GameObject friendsOverlay = NewObject(nameof(FriendsOverlayPanel), canvas.transform, true, typeof(RectTransform), typeof(FriendsOverlayPanel));
            GameObject matching = NewObject(nameof(MatchingUIController), canvas.transform, true, typeof(RectTransform), typeof(Canvas), typeof(FadeController), typeof(MatchingUIController));
            // The back end's controllers that work for the lobby.
            GameObject lobbyControllers = NewObject("LobbyControllers", null, true, typeof(PlayFabMinerCtrl), typeof(PlayFabOffersCtrl));
            GameObject buttonPrefabs = NewObject(nameof(GameButtonPrefabs), null, true, typeof(GameButtonPrefabs));
            BootScenes.Set(buttonPrefabs.GetComponent<GameButtonPrefabs>(), "charcaterLobbyHandlerPrefab", Prefab("CharacterLobbyHandler", typeof(UnityEngine.UI.Button), typeof(CharacterLobbyHandler)));
            GameObject tutorials = NewObject(nameof(DynamicTutorialsController), null, true, typeof(DynamicTutorialsController));

            var managed = new List<PanelTypeEntry>();
            foreach ((PanelType type, Type panel) in ManagedPanels)
            {
                bool root = type == PanelType.UserPanel;
                GameObject go = NewObject(type.ToString(), canvas.transform, root, typeof(RectTransform), panel);
                var entry = new PanelTypeEntry { type = type, panelGameObject = go };
                if (root)
                {
                    // The login panel only hides its canvas, so that it goes on running under the lobby.
                    entry.canvas = go.AddComponent<Canvas>();
                    go.AddComponent<Animator>();
                    BootScenes.Set(go.GetComponent<UserPanel>(), "panelCanvas", entry.canvas);
                }

                managed.Add(entry);
            }

            // The hero lists: the lobby's, and the one that character selection grants new heroes from.
            GameObject matchPanel = managed.Find(e => e.type == PanelType.MatchGamePanel).panelGameObject;
            NewObject(nameof(CharactersPanel), matchPanel.transform, true, typeof(RectTransform), typeof(CharactersPanel));
            // The clothes shop button's badge: new clothes of the catalog.
            GameObject badges = NewObject("clothesNotifications", matchPanel.transform, true, typeof(RectTransform), typeof(GetablePanelNotificationBlock), typeof(PanelsNotificationsHandler));
            BootScenes.Set(badges.GetComponent<GetablePanelNotificationBlock>(), "elementTypes", new[] { new ElementTypes { name = "clothes", typesNames = new[] { "Clothes-Hat" } } });
            BootScenes.Set(badges.GetComponent<PanelsNotificationsHandler>(), "notificationsBlocks", new List<PanelNotificationBlock> { badges.GetComponent<GetablePanelNotificationBlock>() });
            Label(badges, "notificationIcon").text = "new";
            BootScenes.Set(badges.GetComponent<PanelsNotificationsHandler>(), "notificationIcon", badges.transform.Find("notificationIcon").gameObject);
            GameObject selection = managed.Find(e => e.type == PanelType.CharacterSelectionPanel).panelGameObject;
            var grantList = NewObject(nameof(CharactersPanel), selection.transform, true, typeof(RectTransform), typeof(CharactersPanel)).GetComponent<CharactersPanel>();
            BootScenes.Set(grantList, "panelState", CharactersPanelState.GrantNewCharacter);
            BootScenes.Set(selection.GetComponent<CharacterSelectionPanel>(), "charactersPanel", grantList);

            var others = OtherPanels
                .Select(panel => new PanelTypeEntry { panelGameObject = NewObject(panel.Name, canvas.transform, false, typeof(RectTransform), panel) })
                .ToList();
            others.Add(new PanelTypeEntry { panelGameObject = LobbyChests(matchPanel) });
            // The miner's window waits open with its content hidden; the lobby's miner button opens it.
            GameObject minerInfo = others.Find(e => e.panelGameObject.name == nameof(MinerInfoPanel)).panelGameObject;
            BootScenes.Set(minerInfo.GetComponent<MinerInfoPanel>(), "minerPrefab", Prefab("Miner", typeof(Animator), typeof(MinerUIHandler)));
            minerInfo.SetActive(true);
            NewObject(nameof(MinerLobbyButton), matchPanel.transform, true, typeof(RectTransform), typeof(MinerLobbyButton));

            // The pop-ups that WindowManager queues: the change-name prompt at login, the water defence tutorial's offer.
            GameObject changeName = others.Find(e => e.panelGameObject.name == nameof(ChangeNameWindow)).panelGameObject;
            GameObject waterDefence = others.Find(e => e.panelGameObject.name == nameof(StartWaterDefenceTutorialWindow)).panelGameObject;
            foreach ((GameObject window, string id, WindowShowMoment moment, int priority) in new[]
            {
                (changeName, "ChangeNameWindow", WindowShowMoment.ShowAtLogin, 1),
                (waterDefence, "StartWaterDefenceTutorialWindow", WindowShowMoment.ShowAtEnterMatchPanel, 2),
            })
            {
                Component component = window.GetComponent<IManageableWindow>() as Component;
                BootScenes.Set(component, "windowId", id);
                BootScenes.Set(component, "showMoment", moment);
                BootScenes.Set(component, "windowPriority", priority);
                BootScenes.Set(component, "maxWindowsStackSizeToShow", 1);
            }

            BootScenes.Set(changeName.GetComponent<ChangeNameWindow>(), "levelToCheck", 1);
            DynamicTutorials(tutorials.GetComponent<DynamicTutorialsController>(), canvas);

            var windowManager = canvas.GetComponent<WindowManager>();
            BootScenes.Set(windowManager, "managedWindows", new List<GameObject> { changeName, waterDefence });
            BootScenes.Set(windowManager, "managedPanels", managed);
            BootScenes.Set(windowManager, "otherPanels", others);
            BootScenes.Set(windowManager, "eventSystem", eventSystem.GetComponent<EventSystem>());
            BootScenes.Set(windowManager, "mainCanvas", canvas.GetComponent<Canvas>());
            BootScenes.Set(matching.GetComponent<MatchingUIController>(), "parentCanvas", matching.GetComponent<Canvas>());
            BootScenes.Set(matching.GetComponent<FadeController>(), "rootCanvas", matching.GetComponent<Canvas>());
            matching.GetComponent<Canvas>().enabled = false;
            BootScenes.Set(notifications.GetComponent<NotificationViewManager>(), "notificationsPanel", notifications);
            BootScenes.Set(currency.GetComponent<CurrencyDisplay>(), "currencies", new[]
            {
                new CurrencyDisplay.CurrencyLabel { currencyCode = "MO", label = Label(currency, "MO") },
                new CurrencyDisplay.CurrencyLabel { currencyCode = "GD", label = Label(currency, "GD") },
            });

            var tips = NewObject(nameof(TipsShower), canvas.transform, true, typeof(RectTransform), typeof(TipsShower)).GetComponent<TipsShower>();
            tips.autoChange = true;
            tips.tipsCtrlPrefab = Prefab(nameof(TipsCtrl), typeof(TipsCtrl));
            tips.tipsCtrlPrefab.GetComponent<TipsCtrl>().tips = new[] { "tip_heroes", "tip_chests", "tip_workshop", "tip_seasons" }
                .Select((text, i) => new TipsCtrl.Tip { text = text, conditions = new[] { new TipsCtrl.Tip.TipConditions { minPlayerLevel = i < 3 ? 0 : 10, maxPlayerLevel = 100 } } })
                .ToArray();
            GameObject miniGame = NewObject(nameof(MiniGame), canvas.transform, true, typeof(RectTransform), typeof(MiniGameCreator));
            BootScenes.Set(miniGame.GetComponent<MiniGameCreator>(), "miniGamePrefab", MiniGamePrefab());

            GameObject cards = NewObject(nameof(UICardsCache), canvas.transform, true, typeof(RectTransform), typeof(UICardsCache));
            BootScenes.Set(cards.GetComponent<UICardsCache>(), "cardBacksPrefabs", new CardBackGraphicHandler[0]);
            BootScenes.Set(cards.GetComponent<UICardsCache>(), "cardPrefab", Prefab("Card", typeof(UnityEngine.UI.Button), typeof(CardUIHandler)).GetComponent<CardUIHandler>());
            GameObject factory = NewObject(nameof(UIFactory), null, true, typeof(UIFactory));
            var buttonsConfig = ScriptableObject.CreateInstance<UI.Configs.UIButtonsFactoryConfig>();
            buttonsConfig.ComponentsConfig = ScriptableObject.CreateInstance<UI.Configs.UIComponentsConfig>();
            buttonsConfig.UnlockableItemsConfig = ScriptableObject.CreateInstance<UI.Configs.UnlockableItemsConfig>();
            BootScenes.Set(factory.GetComponent<UIFactory>(), "buttonsFactoryConfig", buttonsConfig);
            BootScenes.Set(factory.GetComponent<UIFactory>(), "graphicSets", new[] { Graphics(UIFactory.GraphicType.SimpleSprite, "Chest_basic", "Chest_basic-gold") });
            InventoryWindows(canvas, matchPanel, factory.GetComponent<UIFactory>(), tutorials.GetComponent<DynamicTutorialsController>());
            GameObject[] roots = { eventSystem, lobbyControllers, buttonPrefabs, tutorials, factory, canvas };
            SceneFiller.Fill(roots);
            foreach (GameObject root in roots)
            {
                BootScenes.Activate(root);
            }
        }

        /// <summary>The lobby's dynamic tutorials: the teacher on the canvas, and the map selector's mode change tutorial.</summary>
        private static void DynamicTutorials(DynamicTutorialsController controller, GameObject canvas)
        {
            GameObject teacher = NewObject("Teacher", canvas.transform, false, typeof(RectTransform));
            BootScenes.Set(controller, "teachers", new[]
            {
                new UITeacher { TeacherType = TeacherType.SelectHeroTeacher, TeacherObject = teacher, TeacherCloudText = Label(teacher, "cloudText") },
            });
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
            NewObject("chestsPanel", chests.transform, false, typeof(RectTransform));
            BootScenes.Set(chests.GetComponent<MatchPanelChestsUIHandler>(), "chestsPanel", chests.transform.Find("chestsPanel").gameObject);
            BootScenes.Set(chests.GetComponent<MatchPanelChestsUIHandler>(), "chestSlotPrefab", Prefab("ChestSlot", typeof(UnityEngine.UI.Button), typeof(ChestUIHandler)).GetComponent<ChestUIHandler>());
            var preview = NewObject(nameof(ChestsPreviewPanelUIHandler), chests.transform, true, typeof(RectTransform), typeof(ChestsPreviewPanelUIHandler)).GetComponent<ChestsPreviewPanelUIHandler>();
            foreach (ChestType type in new[] { ChestType.ChestBasic, ChestType.ChestGold })
            {
                var button = NewObject(type.ToString(), preview.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Button), typeof(ChestUIBtnType));
                button.GetComponent<ChestUIBtnType>().ChestType = type;
                button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => preview.OnBuyButton(button.GetComponent<ChestUIBtnType>()));
            }

            return chests;
        }

        /// <summary>The factory's graphics of a type: a blank picture for each item id.</summary>
        private static UIFactory.GraphicSet Graphics(UIFactory.GraphicType type, params string[] itemIds)
        {
            return new UIFactory.GraphicSet
            {
                type = type,
                items = itemIds.Select(id => new UIFactory.ItemGraphic { itemId = id, prefab = Prefab(id, typeof(UnityEngine.UI.Image)) }).ToArray(),
            };
        }

        /// <summary>The windows that the lobby loads by path, as the build's Resources folder holds them.</summary>
        private static void RegisterResources()
        {
            foreach (string path in new[]
            {
                NotificationViewManager.DEFAULT_NOTIFICATION_VIEW_PREFAB_RESOURCE,
                NotificationViewManager.OLD_NOTIFICATION_VIEW_PREFAB_RESOURCE,
                NotificationViewManager.OLD_VERSION_VIEW_PREFAB_RESOURCE,
            })
            {
                Resources.Register(path, Prefab(path.Substring(path.LastIndexOf('/') + 1), typeof(NotificationViewHandler)));
            }
        }

        /// <summary>
        /// The mini game: a player over the space between two walls, [-400, 0] in its platforms' space,
        /// which platforms as wide as that space cross from right to left; the scene's buttons are the
        /// controller's StartGame and ResetGame and the player's Jump.
        /// </summary>
        private static GameObject MiniGamePrefab()
        {
            var root = Template("MiniGame", typeof(MiniGameController), typeof(PlatformsManager), typeof(MiniGameUI));
            var player = Child(root, "player", new Vector3(-300, 60, 0), typeof(UnityEngine.UI.RawImage), typeof(UI.UGUI.HUD.UIRawImageAnimation), typeof(MiniGamePlayer));
            player.GetComponent<UnityEngine.UI.RawImage>().texture = new Texture2D(50, 50, TextureFormat.ARGB32, false);
            var platforms = root.GetComponent<PlatformsManager>();
            BootScenes.Set(platforms, "platformPrefab", Prefab("platform", typeof(UnityEngine.UI.Image), typeof(MovingPlatform)).GetComponent<MovingPlatform>());
            BootScenes.Set(platforms, "platformsParent", Child(root, "platformsParent", Vector3.zero).transform);
            BootScenes.Set(platforms, "leftWall", Child(root, "leftWall", new Vector3(-400, 0, 0)).transform);
            BootScenes.Set(platforms, "rightWall", Child(root, "rightWall", Vector3.zero).transform);
            BootScenes.Set(root.GetComponent<MiniGameController>(), "accelerationChangeWithScores", 10);
            foreach ((string field, object value) in new (string, object)[] { ("gravity", 1f), ("jumpSpeed", 5f), ("gravityChangeSpeed", 2f) })
            {
                BootScenes.Set(player.GetComponent<MiniGamePlayer>(), field, value);
            }

            SceneFiller.Fill(root);
            var ui = root.GetComponent<MiniGameUI>();
            BootScenes.Set(ui, "playButton", root.transform.Find("StartGame").gameObject);
            BootScenes.Set(ui, "resetButton", root.transform.Find("ResetGame").gameObject);
            BootScenes.Set(ui, "jumpButton", player.transform.Find("Jump").gameObject);
            root.transform.Find("gameOverText").GetComponent<UnityEngine.UI.Text>().text = "GAME OVER";
            return root;
        }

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

        /// <summary>A prefab asset of the scene: a template holding the given components, never awake, only copied.</summary>
        private static GameObject Prefab(string name, params Type[] components)
        {
            GameObject prefab = Template(name, components);
            SceneFiller.Fill(prefab);
            return prefab;
        }

        private static GameObject Template(string name, params Type[] components)
        {
            var prefab = EngineLoop.MarkAsPrefab(new GameObject(name));
            prefab.AddComponent<RectTransform>();
            foreach (Type component in components)
            {
                prefab.AddComponent(component);
            }

            return prefab;
        }

        private static GameObject NewObject(string name, Transform parent, bool active, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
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

        private static UnityEngine.UI.Text Label(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(UnityEngine.UI.Text));
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<UnityEngine.UI.Text>();
        }
    }
}
