/*
 * Controls the matchmaking overlay and the chat panel through static accessors backed by the
 * instance set in Start, so those accessors fail before Start and after destroy. Start subscribes
 * to connection, scene-loading, matchmaking, client-status and game-state events, and each change
 * re-runs UpdatePanelShowing and may set a localized status line. A disconnect stops any fade,
 * shows the overlay and runs a 30-second countdown in the status text, after which leaving is
 * enabled. A reconnect starts a fade whose completion hides the user, friends and matching panels.
 */
using ClientSideTutorials.Scripts.GameStateChecker;
using Core;
using Core.Helpers;
using Core.Matchmake;
using Core.LoadTestBots;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using System.Text;
using GameClient = Core.Client;
using Core.ScenesManagment;
using UI.UGUI;
using UnityEngine;
using UnityHelpers;

namespace UI.UGUI
{
    public class MatchingUIController : MonoBehaviour
    {
        #region Consts

        private const float RECONNECT_WAITING_TIME = 30f;
        private const string RECONNECT_COROUTINE_KEY = "MatchingReconnectCoroutine";
        #endregion

        #region Fields

        private static MatchingUIController instance;

        [JetBrains.Annotations.UsedImplicitlyAttribute, SerializeField] private CanvasGroup containerCanvasGroup;
        [UsedImplicitlyAttribute, SerializeField] private Canvas parentCanvas;
        [UsedImplicitlyAttribute, SerializeField] private MatchingInfoPanel matchingInfoPanel;
        [UsedImplicitlyAttribute, SerializeField] private FriendsPanel friendsChatPanel;
        [UsedImplicitlyAttribute, SerializeField] private UserInfoPanel userInfoPanel;
        [UsedImplicitlyAttribute, SerializeField] private GameObject customNotificationsParent;

        [Header("Chat button components")]
        [SerializeField]
        protected GameObject unreadedMessagesGameObject;
        [SerializeField] protected UnityEngine.UI.Text unreadedMessageCount;

        [SerializeField]
        protected HotMessageUIHandler hotMessage;

        private StringBuilder stringBuilder = new StringBuilder(20);
        /// <summary>
        /// The last whole second shown by the reconnect countdown. It is kept between runs and
        /// compared each frame to skip redundant text updates.
        /// </summary>
        private int saveWaitingTime;

        [SerializeField]
        private AbstractTutorialTask leaveGameTask;

        private FadeController fadeController;
        private AbortButtonHandlerHelper abortButtonHandlerHelper;

        /// <summary>
        /// Handed to the abort helper both when the abort button is pressed and when a load-test
        /// bot's countdown expires.
        /// </summary>
        public static System.Action OnAbortButtonPressed;
        #endregion

        #region Properties

        public static GameObject UnreadedMessagesGameObject
        {
            get
            {
                return instance.unreadedMessagesGameObject;
            }
        }

        public static UnityEngine.UI.Text UnreadedMessageCount
        {
            get
            {
                return instance.unreadedMessageCount;
            }
        }

        public static HotMessageUIHandler HotMessage
        {
            get
            {
                return instance.hotMessage;
            }
        }

        public static GameObject CustomNotificationsParent
        {
            get
            {
                return instance.customNotificationsParent;
            }
        }

        public static MatchingInfoPanel MatchingInfoPanel
        {
            get { return instance.matchingInfoPanel; }
        }

        public static FriendsPanel FriendsPanel
        {
            get { return instance.friendsChatPanel; }
        }

        public static UserInfoPanel UserInfoPanel
        {
            get { return instance.userInfoPanel; }
        }

        public static bool ParentCanvasEnabled
        {
            get { return instance.parentCanvas.enabled; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Ignored in local training games.
        /// </summary>
        public static void SetInfoText(string text, bool animateDots)
        {
            if (GameClient.Settings.GameType != Core.GameType.GameTypes.LocalTraining)
            {
                MatchingInfoPanel.SetMatchingInfo(text, animateDots);
            }
        }

        public static void ShowFriendsChatPanel(bool show)
        {
            // show drives the panel registration, the fake push or pop in WindowManager, the
            // panel's active state and the fade controller's root canvas together. Background
            // images are hidden in both cases.
            UIPanelsHandler.RegisterPanel(HandledPanel.ChatPanel, show);

            if (show)
            {
                instance.containerCanvasGroup.alpha = 1;
                WindowManager.FakePushPanel(PanelType.FriendsChatPanel);
            }
            else
            {
                WindowManager.FakePopPanel(PanelType.FriendsChatPanel);
            }

            // Set before the GameObject is activated, so it already holds the new value during the
            // panel's OnEnable.
            FriendsPanel.CallFromFrontend = show;
            FriendsPanel.gameObject.SetActive(show);

            if (show)
            {
                FriendsPanel.Show();
            }

            instance.fadeController.ShowBackgroundImages(false);
            instance.fadeController.RootCanvasEnabled = show;
        }

        public void Initialize(FadeController newFadeController)
        {
            // Called from Start with the FadeController found on this object or its parents.
            fadeController = newFadeController;
            abortButtonHandlerHelper = new AbortButtonHandlerHelper();
        }

        public void OnPressAbortButton()
        {
            abortButtonHandlerHelper.OnAbortMatchmakingButtonPressed(OnAbortButtonPressed);
            // The expected match data is reset after the abort callback has been handed to the
            // helper.
            SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData.Reset();
        }
        #endregion

        #region InternalMethods

        [UsedImplicitly]
        private void Start()
        {
            // The static instance is assigned here, so the static accessors are usable only after
            // this Start has run.
            instance = this;

            SharedSingletons.NetworkController.ConnectionController.OnConnected += OnConnected;
            SharedSingletons.NetworkController.ConnectionController.OnDisconnected += OnDisconnected;
            GameClient.ScenesManager.OnStartLoading += ScenesManagerOnStartLoading;
            SharedSingletons.NetworkController.MatchmakingController.OnChangeActive += OnMatchingChange;
            GameClient.StatusManager.OnChange += StatusChange;
            GameState.onStateChanged += OnStateChange;

            Initialize(GetComponentInParent<FadeController>());
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            SharedSingletons.NetworkController.ConnectionController.OnConnected -= OnConnected;
            SharedSingletons.NetworkController.ConnectionController.OnDisconnected -= OnDisconnected;

            if (GameClient.ScenesManager != null)
            {
                GameClient.ScenesManager.OnStartLoading -= ScenesManagerOnStartLoading;
            }

            SharedSingletons.NetworkController.MatchmakingController.OnChangeActive -= OnMatchingChange;
            GameClient.StatusManager.OnChange -= StatusChange;
            GameState.onStateChanged -= OnStateChange;

            // Only the registered instance clears the static field, so destroying a different
            // controller does not unset the active one.
            if (instance == this)
            {
                instance = null;
            }
        }

        void OnStateChange(GameState.State state)
        {
            UpdatePanelShowing();
        }

        private void ScenesManagerOnStartLoading(ScenesSet scenesSet)
        {
        }

        private void OnMatchingChange(bool newValue)
        {
            UpdatePanelShowing();

            if (newValue)
            {
                SetInfoText(Localization.Get("lobby_searching_for_server"), true);
            }
        }

        private void StatusChange(UnityHelpers.ClientStatusType newStatus)
        {
            UpdatePanelShowing();

            if (newStatus == ClientStatusType.StateGameStarted)
            {
                SetInfoText(Localization.Get("lobby_preparing_scene_to_load"), true);
            }
            if (newStatus == ClientStatusType.StatePlayerLoaded)
            {
                SetInfoText(Localization.Get("lobby_waiting_for_other_players_to_load"), true);
            }
        }

        private void UpdatePanelShowing()
        {
            // The overlay shows only while the player is logged in, matchmaking is active, and
            // neither the client status nor the game state is a finish state.
            if (!PlayFabCtrl.IsLogged ||
                !SharedSingletons.NetworkController.MatchmakingController.IsActive ||
                GameClient.StatusManager.IsInFinishGameState ||
                GameState.IsFinishBoardState())
            {
                ShowMatchMakingPanel(false);
            }
            else
            {
                ShowMatchMakingPanel(true);
            }
        }

        private void ShowMatchMakingPanel(bool show)
        {
            // Returning when the active state already matches stops the registration and the fake
            // push or pop from running twice for one change.
            if (MatchingInfoPanel.gameObject.activeSelf == show)
            {
                return;
            }

            UIPanelsHandler.RegisterPanel(HandledPanel.MatchingOverlayPanel, show);

            if (show)
            {
                instance.containerCanvasGroup.alpha = 1;
                WindowManager.FakePushPanel(PanelType.MatchingPanel);
            }
            else
            {
                WindowManager.FakePopPanel(PanelType.MatchingPanel);
            }

            MatchingInfoPanel.gameObject.SetActive(show);

            instance.fadeController.ShowBackgroundImages(false);
            instance.fadeController.RootCanvasEnabled = show;
        }

        private void OnDisconnected()
        {
            OnConnectionStatusChanged(false);
        }

        private void OnConnected()
        {
            OnConnectionStatusChanged(true);

            SetInfoText(Localization.Get("lobby_waiting_for_players"), true);
        }

        private void OnConnectionStatusChanged(bool status)
        {
            // Connection changes are ignored in menu states, while rebuilding the loading UI is
            // forbidden, and while a UIController instance exists.
            if (GameState.AnyMenuState() || MenuExiter.ForbidToRebuildLoadingUI)
            {
                return;
            }
            if (Assets.Scripts.UI.Common.UIController.Instance != null)
            {
                return;
            }

            SetMatchingPanelReconnectStatus(status);
        }

        private void SetMatchingPanelReconnectStatus(bool status)
        {
            if (!status)
            {
                fadeController.StopFade();
                // The countdown runs under a fixed key so that the reconnect branch can stop it.
                SharedSingletons.CoroutinesController.StartSingletonCoroutine(RECONNECT_COROUTINE_KEY, ReconnectCoroutine(RECONNECT_WAITING_TIME));
            }
            else
            {
                // DisableAllPanels runs when the fade completes.
                fadeController.StartFade(DisableAllPanels);
                SharedSingletons.CoroutinesController.StopSingletonCoroutine(RECONNECT_COROUTINE_KEY);
            }
            
            // Both branches show the overlay. On reconnect, DisableAllPanels hides it again once
            // the fade ends.
            ShowMatchMakingPanel(true);
            
            abortButtonHandlerHelper.SetDisconnectHandler(status);
        }

        private System.Collections.IEnumerator ReconnectCoroutine(float waitingTime)
        {
            while (waitingTime > 0)
            {
                // Counts down by frame time, and the text changes only when the whole-second part
                // changes. For example, 30 minus a first frame of 0.02 gives 29.98, which is shown
                // as 29.
                waitingTime -= Time.deltaTime;
                int newSaveWaitingTime = (int)waitingTime;
                if (newSaveWaitingTime != saveWaitingTime)
                {
                    saveWaitingTime = newSaveWaitingTime;

                    stringBuilder.Clear();
                    SetInfoText(stringBuilder
                        .Append(Localization.Get("ingame_disconnection_message"))
                        .Append(" ")
                        .Append(Localization.Get("ingame_disconnection_message_waiting_reconnect"))
                        .Append(" ")
                        .Append(newSaveWaitingTime)
                        .ToString(), false);
                }

                yield return null;
            }

            // Once the wait runs out, leaving is enabled. Load-test bots then abort on their own
            // instead of waiting for input.
            MatchingInfoPanel.EnableLeaveGameObject(true);

            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                abortButtonHandlerHelper.OnAbortMatchmakingButtonPressed(OnAbortButtonPressed);
            }
        }

        private void DisableAllPanels()
        {
            // Fade completion callback: it taps the user info background, then hides the friends
            // and matching panels.
            UserInfoPanel.OnTapBackground();
            FriendsPanel.gameObject.SetActive(false);
            MatchingInfoPanel.gameObject.SetActive(false);
        }


        #endregion
    }
}
