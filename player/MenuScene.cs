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

            LoadShop(canvas, managed);

            GameObject[] roots = { eventSystem, lobbyControllers, buttonPrefabs, tutorials, canvas };
            SceneFiller.Fill(roots);
            foreach (GameObject root in roots)
            {
                BootScenes.Activate(root);
            }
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
