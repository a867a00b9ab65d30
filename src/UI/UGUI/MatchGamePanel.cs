/*
 * Drives the lobby screen. Awake publishes the component as the static This, so the static
 * toggles, report checks and friend-panel helpers work only while an instance is alive. Awake also
 * subscribes to title-data and game-state changes, which re-check the client version and refresh
 * the match buttons. Activate is the entry point when the lobby is shown: it registers the panel,
 * shows the background, checks the version and report flags, starts a delayed coroutine that
 * raises OnMatchGamePanelLoaded and the tutorial event, and then runs tutorials. OnDisable undoes
 * the registration, the background and the tutorial event, and most other public methods are
 * button handlers that open windows through WindowManager.
 */
using ClientSideTutorials.Client.InGame.Ability.Wall;
using ClientSideTutorials.Scripts;
using Core;
using Core.Helpers;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using System;
using System.Collections;
using UnityEngine;

namespace UI.UGUI
{
    public class MatchGamePanel : MonoBehaviour, ICustomPanel
    {
        #region Consts

        /// <summary>
        /// These are prefixes only. The real PlayerPrefs keys append the PlayFab id through the
        /// methods below, so each flag is kept per account.
        /// </summary>
        public const string PLAYER_PREFS_AFK_LEAVE_KEY = "AFK_LEAVE_GAME";
        public const string PLAYER_PREFS_SPEEDHACK_KEY = "SPEEDHACK_LEAVE_GAME";
        public const string PLAYER_PREFS_NO_SLOT_KICK_KEY = "NO_SLOT_KICK_GAME";

        #endregion

        #region Actions

        /// <summary>
        /// Raised by the coroutine that Activate starts, 0.3 seconds after activation rather than
        /// during Activate itself.
        /// </summary>
        public static event Action OnMatchGamePanelLoaded;

        public static Action OnEnterLobby;

        #endregion

        #region Properties

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. The static properties below dereference it, so
        /// using them when no panel is alive throws NullReferenceException.
        /// </summary>
        public static MatchGamePanel This
        {
            get;
            private set;
        }

        public static bool MatchLayerActive
        {
            get { return This.matchLayer.activeSelf; }
            set { This.matchLayer.SetActive(value); }
        }

        public static bool MatchButtonsActive
        {
            get { return This.matchButtonsHolder.activeSelf; }
            set { This.matchButtonsHolder.SetActive(value); }
        }

        public static bool NotWorkshopObjectsEnabled
        {
            get { return This.workshopDisabler.Enabled; }
            set { This.workshopDisabler.Enabled = value; }
        }

        public static bool NotShopClothesObjectsEnabled
        {
            get { return This.shopClothesDisabler.Enabled; }
            set { This.shopClothesDisabler.Enabled = value; }
        }

        public static bool NotUpgradesObjectsEnabled
        {
            get { return This.upgradesDisabler.Enabled; }
            set { This.upgradesDisabler.Enabled = value; }
        }

        public static bool NotShopObjectsEnabled
        {
            get { return This.shopDisabler.Enabled; }
            set { This.shopDisabler.Enabled = value; }
        }

        /// <summary>
        /// The getter reads only the panel's own group, while the setter drives both groups. A
        /// background alpha changed elsewhere is therefore not reflected here.
        /// </summary>
        public bool Transparent
        {
            get { return selfCanvasGroup.alpha == 0; }
            set
            {
                selfCanvasGroup.alpha = value ? 0 : 1;
                backgroundCanvasGroup.alpha = value ? 0 : 1;
            }
        }

        #endregion

        #region PlayerPrefsDependentProperties

        /// <summary>
        /// The key is the prefix plus PlayFabCtrl.PlayFabId, for example "AFK_LEAVE_GAME" followed
        /// by the id. CheckReportStatuses reads and deletes it.
        /// </summary>
        public static string PlayerPrefsAFKLeaveKey()
        {
            return PLAYER_PREFS_AFK_LEAVE_KEY + PlayFabCtrl.PlayFabId;
        }

        public static string PlayerPrefsSpeedHackKey()
        {
            return PLAYER_PREFS_SPEEDHACK_KEY + PlayFabCtrl.PlayFabId;
        }

        public static string PlayerPrefsNoSlotsKickKey()
        {
            return PLAYER_PREFS_NO_SLOT_KICK_KEY + PlayFabCtrl.PlayFabId;
        }

        #endregion

        #region RoadMapFields

        [SerializeField]
        [Header("RoadMap fields")]
        private GameObject roadMapPanelPrefab;

        /// <summary>
        /// This object must carry both a SelectEquipment and a CharacterEquipmentPanel component,
        /// because the equipment methods fetch them with GetComponent on every call.
        /// </summary>
        [Header("Internal fields")]
        public GameObject equipment;

        [SerializeField]
        private GameObject matchLayer;

        [SerializeField]
        private GameObject matchButtonsHolder;

        [SerializeField]
        private ArmoryPanel armoryPanel;

        [SerializeField]
        private GameObject matchGamePanelBackground;

        [SerializeField]
        private CanvasGroup selfCanvasGroup;

        [SerializeField]
        private CanvasGroup backgroundCanvasGroup;

        [SerializeField]
        private UnityEngine.UI.Button questsButton;

        [SerializeField]
        private GameObjectsDisabler workshopDisabler;

        [SerializeField]
        private GameObjectsDisabler shopClothesDisabler;

        [SerializeField]
        private GameObjectsDisabler upgradesDisabler;

        [SerializeField]
        private GameObjectsDisabler shopDisabler;

        [SerializeField]
        public MatchButtonController matchButtonController;

        [SerializeField]
        public GameObject newTitleNewsIndicator;

        [SerializeField]
        public GameObject armoryIndicator;

        [SerializeField]
        public GameObject versionOutDatedPanel;

        [SerializeField]
        private ConsumableItemsPanel consumableItemsPanel;

        #endregion

        #region RoadMapMethods

        [UsedImplicitly]
        protected void Awake()
        {
            This = this;

            // OnDestroy removes both subscriptions. Without that, the static events would keep
            // calling into a destroyed panel.
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated += OnTitleDataKeysUpdated;
            GameState.onStateChanged += OnGameStateChanged;
        }

        private void OnTitleDataKeysUpdated(System.Collections.Generic.Dictionary<string, string> dictionary)
        {
            ValidateVersion();
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            This = null;
            PlayFabTitleDataCtrl.OnTitleDataKeysUpdated -= OnTitleDataKeysUpdated;
            GameState.onStateChanged -= OnGameStateChanged;
        }

        [UsedImplicitly]
        protected void Start()
        {
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            // LateUpdate runs after every Update, so while a tutorial is in progress it overrides
            // anything that re-enabled the quests button during the frame. It never turns the
            // button back on.
            if (TutorialManager.IsTutorialInProgress() && questsButton != null)
            {
                questsButton.interactable = false;
            }
        }

        [UsedImplicitly]
        public void Activate()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Lobby, true);

            matchGamePanelBackground.SetActiveSafe(true);

            WindowManager.OnShowMatchGamePanel();
            matchButtonController.UpdateMatchButtons();

            // The friends overlay is shown only when the workshop disabler is enabled, whereas
            // OnDisable hides it unconditionally.
            if (NotWorkshopObjectsEnabled)
            {
                FriendsOverlayPanel.Show = true;
            }

            ValidateVersion();
            CheckReportStatuses();

            // After 0.3 seconds, OnMatchGamePanelLoaded fires and the tutorial event is set to
            // true.
            StartCoroutine(MatchGamePanelEventsWithDelay(0.3f, true));
            StartCoroutine(UpdateAbortMatchButton());

            CurrencyDisplay.Showed = true;

            matchButtonController.RefreshMatchButtonsStateWithCharacter();

            OnEnterLobby?.Invoke();

            // Tutorials are processed last, after the buttons, the currency display and the lobby
            // listeners are set up.
            TutorialManager.ProcessTutorials();
        }

        [UsedImplicitly]
        protected void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Lobby, false);

            matchGamePanelBackground.SetActiveSafe(false);

            // Clears the same tutorial event that the delayed coroutine from Activate sets to
            // true.
            TutorialEventsCtrl.SetEvent(TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_MatchGamePanelActive.ToString(), false);

            FriendsOverlayPanel.Show = false;
        }

        /// <summary>
        /// Behaves exactly like OnEquipmentToAbilitySlots.
        /// </summary>
        public void OnEquipment()
        {
            OnEquipmentToAbilitySlots();
        }

        public void OnEquipmentToAbilitySlots()
        {
            ActivateEquipment();
            equipment.GetComponent<SelectEquipment>().ScrollToAbility();
        }

        public void OnEquipmentToCommonSlots()
        {
            ActivateEquipment();
            equipment.GetComponent<SelectEquipment>().ScrollToCommon();
        }

        /// <summary>
        /// Opens the equipment list and hides the match layer and match buttons. The callers then
        /// scroll SelectEquipment to the ability or common section.
        /// </summary>
        public void ActivateEquipment()
        {
            equipment.GetComponent<CharacterEquipmentPanel>().EnableEquipmentList(true);

            MatchLayerActive = false;
            MatchButtonsActive = false;
        }

        /// <summary>
        /// Shows the armory with ShowUpgradeLayer(null) and records ArmoryPerksPanel through
        /// FakePushPanel rather than PushPanel. It then starts the perk-selection tutorial for the
        /// unique gun of the currently selected character.
        /// </summary>
        public void OnArmory()
        {
            armoryPanel.gameObject.SetActive(true);
            armoryPanel.ShowUpgradeLayer(null);

            WindowManager.FakePushPanel(PanelType.ArmoryPerksPanel);

            armoryPanel.StartSelectPerkTutorial(UniqueItemsManager.GetUniqueGunForCharacter(EquipmentManager.SelectedCharacterId));
        }

        public void OnShop()
        {
            Metrica.ReportEventShopEnter("Shop");
            WindowManager.PushPanel(PanelType.ShopPanel);
        }

        public void OnStatistics()
        {
            WindowManager.GetWindow<StatisticsPanel>()?.ShowPanel();
        }

        public void OnChallenge()
        {
            WindowManager.PushPanel(PanelType.QuestsPanel);
        }

        public void OnSettings()
        {
            // Unlike OnLinkAccount, this calls PopRedundantPanels(3) before pushing the same
            // SettingsPanel. The callback then opens the settings tab instead of the account tab.
            WindowManager.PopRedundantPanels(3);

            WindowManager.PushPanel(PanelType.SettingsPanel, true, newPanel => newPanel.GetComponent<SettingsPanel>().OnSettingsTabPressed());
        }

        public void OnLinkAccount()
        {
            WindowManager.PushPanel(PanelType.SettingsPanel, true, newPanel => newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed());
        }

        public void OnLibrary()
        {
            // Title news is refreshed before the library opens on its Abilities glossary.
            PlayFabTitleNewsCtrl.UpdateTitleNews();
            WindowManager.PushPanel(PanelType.LibraryPanel, true, (panelObject) => { panelObject.GetComponent<LibraryPanel>().OnGlossaryWithType(LibraryCategoryType.Abilities); });
        }

        public void ShowPerksInfoFromPerksPanel()
        {
            // The armory is closed through ClickBack before the library is pushed with its Perks
            // glossary.
            armoryPanel.ClickBack();
            WindowManager.PushPanel(PanelType.LibraryPanel, true, (panelObject) => { panelObject.GetComponent<LibraryPanel>().OnGlossaryWithType(LibraryCategoryType.Perks); });
        }

        public void OnSpectator()
        {
            WindowManager.PushPanel(PanelType.SpectatorPanel);
        }

        public void OnRedeemPanel()
        {
            WindowManager.PushPanel(PanelType.RedeemPanel, true);
        }

        public void ShowRoadMapFrontendPanel()
        {
            // At most one road map exists at a time, so calls made while one is open do nothing.
            // CloseRoadMapPanel destroys it and resets the field, so the next call instantiates a
            // fresh copy.
            if (roadMapPanel == null)
            {
                var roadMapObject = Instantiate(roadMapPanelPrefab);
                roadMapPanel = roadMapObject.GetComponent<Assets.Scripts.UI.RoadMap.RoadMapFrontendPanel>();
                roadMapPanel.Show();
            }
        }

        public void ShowUpgradesPanel(bool force)
        {
            // Uses the same PopRedundantPanels(3) step as OnSettings, then passes force straight
            // to SetWindowActive.
            WindowManager.PopRedundantPanels(3);
            WindowManager.GetWindow<CharacterUpgradeBlock>()
                .SetWindowActive(force);
        }

        public void CloseRoadMapPanel()
        {
            if (roadMapPanel != null)
            {
                roadMapPanel.ShowPanel(false);
                UnityEngine.Object.Destroy(roadMapPanel.gameObject);
                roadMapPanel = null;
            }

            // Invoked even when no road map was open.
            onCloseRoadmap?.Invoke();
        }

        #endregion

        #region CheckReportsMethods

        /// <summary>
        /// Each of the three flags is checked independently, so one call can show up to three info
        /// windows. Each key is deleted before its window is shown, so every message appears only
        /// once.
        /// </summary>
        public static void CheckReportStatuses()
        {
            if (PlayerPrefs.HasKey(PlayerPrefsNoSlotsKickKey()))
            {
                PlayerPrefs.DeleteKey(PlayerPrefsNoSlotsKickKey());
                NotificationViewManager.ShowInfoWindow(Localization.Get("deathmatch_kick_disconnected_message"), null);
            }

            if (PlayerPrefs.HasKey(PlayerPrefsAFKLeaveKey()))
            {
                PlayerPrefs.DeleteKey(PlayerPrefsAFKLeaveKey());
                NotificationViewManager.ShowInfoWindow(Localization.Get("reports_afk_player_notification"), null);
            }

            if (PlayerPrefs.HasKey(PlayerPrefsSpeedHackKey()))
            {
                PlayerPrefs.DeleteKey(PlayerPrefsSpeedHackKey());
                NotificationViewManager.ShowInfoWindow(Localization.Get("reports_cheater_player_notification"), null);
            }

            // The chat report state is requested with no callback, so only the in-game report
            // result refreshes the match buttons.
            PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.ChatReport, null);

            PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.IngameReport, (result, errorMessage, ignoreProcessError) =>
            {
                // The callback can arrive after the panel is destroyed, hence the This check. The
                // refresh is also skipped while a tutorial is active.
                if (This != null && !TutorialManager.TutorialIsActive)
                {
                    This.matchButtonController.UpdateMatchButtons();
                }
            });
        }

        #endregion

        #region InternalMethods

        /// <summary>
        /// settedValue is the value written to the tutorial event, and Activate passes true.
        /// </summary>
        private IEnumerator MatchGamePanelEventsWithDelay(float delay, bool settedValue)
        {
            yield return new WaitForSeconds(delay);

            OnMatchGamePanelLoaded?.Invoke();

            TutorialEventsCtrl.SetEvent(TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_MatchGamePanelActive.ToString(), settedValue);
        }

        private IEnumerator UpdateAbortMatchButton()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(1);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Does nothing unless a lobby panel instance is alive.
        /// </summary>
        public static void CloseChooseFriendPanel()
        {
            if (This != null)
            {
                WindowManager.GetWindow<ChooseFriendPanel>()
                    .OnCancel();
            }
        }

        /// <summary>
        /// Static listener that CloseRoadMapPanel invokes every time it runs.
        /// </summary>
        public static System.Action onCloseRoadmap;

        private Assets.Scripts.UI.RoadMap.RoadMapFrontendPanel roadMapPanel;

        private void OnGameStateChanged(GameState.State newState)
        {
            // Exceptions from the button refresh are logged here instead of propagating back to
            // the code that raised the state change.
            try
            {
                matchButtonController.UpdateMatchButtons();
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorUI(e);
            }
        }

        /// <summary>
        /// Called from Activate and whenever title data keys update. It only ever shows the
        /// outdated-version panel and never hides it.
        /// </summary>
        private void ValidateVersion()
        {
            if(PlayFabTitleDataCtrl.ValidateVersion())
                return;
            
            if (versionOutDatedPanel != null)
            {
                versionOutDatedPanel.SetActive(true);
            }
        }

        /// <summary>
        /// ICustomPanel hooks. Enabling shows the background and refreshes consumables, while
        /// disabling only hides the background.
        /// </summary>
        public void OnCustomEnable()
        {
            matchGamePanelBackground.SetActiveSafe(true);
            consumableItemsPanel.Refresh();
        }

        public void OnCustomDisable()
        {
            matchGamePanelBackground.SetActiveSafe(false);
        }
    }

    #endregion
}
