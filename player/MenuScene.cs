// The start's copy of the "menu" scene, which is not written as a scene file: the lobby's root
// objects and the values that the scene sets on them; SceneFiller fills the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using ClientSideTutorials.Scripts.GameStateChecker;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public static class MenuScene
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
            GameObject selection = managed.Find(e => e.type == PanelType.CharacterSelectionPanel).panelGameObject;
            var grantList = NewObject(nameof(CharactersPanel), selection.transform, true, typeof(RectTransform), typeof(CharactersPanel)).GetComponent<CharactersPanel>();
            BootScenes.Set(grantList, "panelState", CharactersPanelState.GrantNewCharacter);
            BootScenes.Set(selection.GetComponent<CharacterSelectionPanel>(), "charactersPanel", grantList);

            var others = OtherPanels
                .Select(panel => new PanelTypeEntry { panelGameObject = NewObject(panel.Name, canvas.transform, false, typeof(RectTransform), panel) })
                .ToList();

            var windowManager = canvas.GetComponent<WindowManager>();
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

            Social(canvas, managed, others, windowManager);

            GameObject[] roots = { eventSystem, lobbyControllers, buttonPrefabs, tutorials, canvas };
            SceneFiller.Fill(roots);
            // The match types' tile: its buttons call it, its animator has a controller (with no clips here).
            GameObject tile = Prefab(nameof(MatchTypeUIHandler), typeof(MatchTypeUIHandler));
            tile.GetComponentInChildren<Animator>(true).runtimeAnimatorController = new RuntimeAnimatorController();
            BootScenes.Set(matchPanel.GetComponent<MatchGamePanel>().matchButtonController.GetComponentInChildren<MapSelectorPanel>(true), "handlerPrefab", tile.GetComponent<MatchTypeUIHandler>());
            foreach (GameObject root in roots)
            {
                BootScenes.Activate(root);
            }
        }

        /// <summary>
        /// The lobby's social objects: the party's slots and invitations, the quests' button, the
        /// public and room chats in the friends overlay, the player info window with its report
        /// window, the rows of the statistics' and quests' lists, the matching panel's time bar and
        /// loading screens, the season rewards' window and the cards it shows.
        /// </summary>
        private static void Social(GameObject canvas, List<PanelTypeEntry> managed, List<PanelTypeEntry> others, WindowManager windowManager)
        {
            GameObject Panel(PanelType type) => managed.Find(e => e.type == type).panelGameObject;
            NewObject(nameof(MatchSlotsHolder), Panel(PanelType.MatchGamePanel).transform, true, typeof(RectTransform), typeof(MatchSlotsHolder));
            NewObject(nameof(QuestsBlockButton), Panel(PanelType.MatchGamePanel).transform, true, typeof(RectTransform), typeof(QuestsBlockButton));
            GameObject invitations = NewObject(nameof(InvitationsPanel), canvas.transform, true, typeof(RectTransform), typeof(InvitationsPanel));
            invitations.GetComponent<InvitationsPanel>().badge = Prefab("InviteBadge", typeof(InviteHandler));
            Transform overlay = canvas.transform.Find(nameof(FriendsOverlayPanel));
            foreach (string chat in new[] { "PublicChatPanel", "RoomChatPanel" })
            {
                Type type = typeof(ChatPanelBase).Assembly.GetType("UI.UGUI." + chat);
                GameObject panel = NewObject(chat, overlay, true, typeof(RectTransform), type);
                NewObject("messageInput", panel.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.InputField));
                BootScenes.Set(panel.GetComponent(type), "messagePrefab", Prefab("Message", typeof(FrontendChatMessageUIHandler)));
                BootScenes.Set(panel.GetComponent(type), "messageLocalPrefab", Prefab("LocalMessage", typeof(FrontendChatMessageUIHandler)));
            }

            // The rank badge shown by the player info window and the statistics: one layout of no star places.
            var badge = Prefab("RankBadge", typeof(ScaleTweenerReplace), typeof(Assets.Scripts.UI.ResultScreen.UIRankHandler)).GetComponent<Assets.Scripts.UI.ResultScreen.UIRankHandler>();
            badge.starPositions = badge.rankTierProgressPositions = new[] { new Assets.Scripts.UI.ResultScreen.UIRankHandler.StarPositions { positions = new Transform[0] } };
            GameObject userInfo = NewObject(nameof(UserInfoPanel), canvas.transform, true, typeof(RectTransform), typeof(UserInfoPanel));
            GameObject report = NewObject("reportWindow", userInfo.transform, true, typeof(RectTransform), typeof(ReportPlayerWindow));
            report.GetComponent<ReportPlayerWindow>().checkmarkOptionPrefab = Prefab(nameof(CheckMarkOption), typeof(CheckMarkOption));

            foreach (GameObject owner in new[] { userInfo, Panel(PanelType.StatisticsPanel) })
            {
                GameObject getter = NewObject("rankGetter", owner.transform, true, typeof(RectTransform), typeof(RankGetter));
                BootScenes.Set(getter.GetComponent<RankGetter>(), "prefab", badge);
                BootScenes.Set(owner.GetComponent(owner == userInfo ? typeof(UserInfoPanel) : typeof(StatisticsPanel)), "rankGetter", getter.GetComponent<RankGetter>());
            }

            var statistics = Panel(PanelType.StatisticsPanel).GetComponent<StatisticsPanel>();
            statistics.rankRatingEntryPrefab = Prefab("RankRatingEntry", typeof(RankRatingEntryUIHandler));
            statistics.seasonRewardWindow = NewObject("seasonRewardWindow", statistics.transform, true, typeof(RectTransform), typeof(SeasonRewardPanel));

            GameObject quests = Panel(PanelType.QuestsPanel);
            GameObject quest = Prefab("Quest", typeof(QuestsUIHandler));
            quest.transform.Find("contentPos").gameObject.AddComponent<UnityEngine.UI.Image>();
            quest.transform.Find("swapButton").gameObject.AddComponent<UnityEngine.UI.Button>();
            quest.transform.Find("adsButton").gameObject.AddComponent<UnityEngine.UI.Button>();
            BootScenes.Set(quests.GetComponent<QuestsPanel>(), "questPrefab", quest);
            BootScenes.Set(quests.GetComponent<QuestsPanel>(), "positions", Enumerable.Range(0, 3).Select(i => NewObject("position" + i, quests.transform, true).transform).ToList());

            var matchingInfo = others.Find(e => e.panelGameObject.name == nameof(MatchingInfoPanel)).panelGameObject.GetComponent<MatchingInfoPanel>();
            GameObject bar = NewObject("progress", matchingInfo.transform, true, typeof(RectTransform), typeof(UnityEngine.UI.Image));
            matchingInfo.progresSprites.Add(new ProgresSprites { sprites = { bar.GetComponent<UnityEngine.UI.Image>() } });
            BootScenes.Set(matchingInfo, "matchTypeImages", ((Core.Matchmaking.MatchType[])Enum.GetValues(typeof(Core.Matchmaking.MatchType)))
                .Select(type => new MatchTypeImageInfo { MatchType = type, PrefabName = "LoadingScreen" + type }).ToArray());

            NewObject(nameof(UICardsCache), canvas.transform, true, typeof(RectTransform), typeof(UICardsCache));
            GameObject seasonRewards = NewObject(nameof(ClaimSeasonRewardsPanel), canvas.transform, false, typeof(RectTransform), typeof(Animator), typeof(ClaimSeasonRewardsPanel));
            var claim = seasonRewards.GetComponent<ClaimSeasonRewardsPanel>();
            BootScenes.Set(claim, "windowId", "SeasonRewards");
            BootScenes.Set(claim, "showMoment", WindowShowMoment.ShowAtViewMatchPanel);
            BootScenes.Set(claim, "maxWindowsStackSizeToShow", 10);
            BootScenes.Set(claim, "seasonRewardCardPrefab", Prefab("SeasonRewardCard", typeof(Assets.Scripts.Common.InventoryItem.SeasonRewardPlaceholderHandler)));
            BootScenes.Set(windowManager, "managedWindows", new List<GameObject> { seasonRewards });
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

        /// <summary>A prefab asset of the scene: a template holding the given components, never awake, only copied.</summary>
        private static GameObject Prefab(string name, params Type[] components)
        {
            var prefab = EngineLoop.MarkAsPrefab(new GameObject(name));
            prefab.AddComponent<RectTransform>();
            foreach (Type component in components)
            {
                prefab.AddComponent(component);
            }

            SceneFiller.Fill(prefab);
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
