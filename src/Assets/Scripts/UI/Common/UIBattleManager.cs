/*
 * Owns the battle HUD canvas. It exposes the UI subsystems assigned in the inspector through
 * properties and static helpers, and toggles HUD objects and canvases on and off. Player status
 * bars requested before an instance exists wait in a static dictionary, are replayed in Start and
 * are cleared in OnDestroy. Awake subscribes to the connection controller's connect and disconnect
 * events, which swap the HUD for a waiting panel and back. Start subscribes to the game-finished
 * event, which hides the HUD and opens the results panel, and OnDestroy undoes both subscriptions.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.AffectorsVisual;
using Assets.Scripts.UI.EventImage;
using Assets.Scripts.UI.EventText;
using Assets.Scripts.UI.Healthbars;
using Assets.Scripts.UI.MiniMap;
using Assets.Scripts.UI.PlayerControll;
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.HealthAspects;
using Core.GameLogic.InGameMessages;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Tutorial.UGUI;
using UI.ExitGameScreen;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// RequireComponent makes Unity add a Canvas whenever this component is added in the editor;
    /// Awake and OnDestroy override the singleton base and call it first.
    /// </summary>
    [RequireComponent(typeof (Canvas))]
    public class UIBattleManager : SingletonMonobehaviour<UIBattleManager>, IUIController
    {
        #region fields

        private UIMiniMapController miniMapController;
        /// <summary>
        /// Keyed by aspect, so a second registration of the same aspect before an instance exists
        /// is ignored. It is static so it can collect requests before any manager exists and hand
        /// them to the next one in Start.
        /// </summary>
        private static Dictionary<HealthAspect, HealthVisualAspectConfig> playersHealthAspects = new Dictionary<HealthAspect, HealthVisualAspectConfig>();

#pragma warning disable 649
        [UsedImplicitly, SerializeField] private RectTransform canvasTransform;
        [UsedImplicitly, SerializeField] private UIStatusBarManager statusBarManager;
        [SerializeField, UsedImplicitly] private UIWarningController warningController;
        [UsedImplicitly, SerializeField] private UITextManager textManager;
        [SerializeField, UsedImplicitly] private UIImageManager imageManager;
        [SerializeField, UsedImplicitly] private UIPanelsController panelsController;
        [UsedImplicitly, SerializeField] private UIButtonFactory buttonFactory;
        [SerializeField, UsedImplicitly] private Joystick movementJoystick;
        [UsedImplicitly, SerializeField] private Joystick attackJoystick;
        /// <summary>
        /// EnableHud and DisableHud activate or deactivate these objects as a whole, while
        /// SetActiveHudCanvases only toggles the Canvas components found under them.
        /// </summary>
        [SerializeField, UsedImplicitly] private GameObject[] hudObjects;
        [UsedImplicitly, SerializeField] private UICommonSettings commonSettings;
        public TeleportTransitionImage TransitiveImage;
        [SerializeField] private PlayersAffectorsVisualBlock playersAffectorsVisualBlock;
        
#pragma warning restore 649

        /// <summary>
        /// Filled on the first SetActiveHudCanvases call and not refreshed afterwards, so canvases
        /// created under hudObjects later are not toggled.
        /// </summary>
        private List<Canvas> hudCanvases = new List<Canvas>();

        #endregion

        #region props

        /// <summary>
        /// Set true in Awake and afterwards only by SetActiveHudCanvases; EnableHud and DisableHud
        /// leave it unchanged.
        /// </summary>
        public bool IsHudEnabled { get; private set; }
        public UIStatusBarManager StatusBarManager => this.statusBarManager;
        public UITextManager TextManager => this.textManager;
        public UIImageManager ImageManager => this.imageManager;
        public UIWarningController WarningController => this.warningController;
        public UIPanelsController Panels => this.panelsController;
        public UIButtonFactory ButtonFactory => this.buttonFactory;
        public RectTransform CanvasTransform => this.canvasTransform;
        
        /// <summary>
        /// Null until InitMinimapControllerAccess runs, which UIDynamicPartController.Awake calls
        /// after spawning its parts.
        /// </summary>
        public UIMiniMapController MiniMapController => miniMapController;
        public IJoystick MovementJoystick => movementJoystick;
        public IJoystick FiringJoystick => attackJoystick;
        public UICommonSettings CommonSettings => commonSettings;

        #endregion

        public void ShowBattleUI()
        {
            // Skipped on the finish board so the HUD does not come back over the results; the
            // waiting panel is then left as it is too.
            if (GameState.IsFinishBoardState() == false)
            {
                this.EnableHud();
                panelsController.WaitingPanel.Hide();
            }
        }
        public PlayersAffectorsVisualBlock PlayersAffectorsVisualBlock => playersAffectorsVisualBlock;

        #region unity events

        protected override void Awake()
        {
            base.Awake();

            // Lets Unity report several simultaneous touches, needed when the movement and attack
            // joysticks are held together.
            Input.multiTouchEnabled = true;

            Debug.LogUI("UIBattleManager - initialize");
            this.IsHudEnabled = true;

            // A null connection controller is only logged; OnDestroy checks the same condition
            // before unsubscribing.
            if (SharedSingletons.NetworkController.ConnectionController != null)
            {
                SharedSingletons.NetworkController.ConnectionController.OnConnected += OnConnect;
                SharedSingletons.NetworkController.ConnectionController.OnDisconnected += OnDisconnect;
            }
            else
            {
                Debug.LogErrorUI("UIBattleManager - ConnectionController are null! Did we try use it on tutorial?");
            }
        }

        private void Start()
        {
            // OnDestroy removes this handler only when ModeData is non-null at that time.
            SharedSingletons.Game.ModeData.SessionFinisher.OnGameFinished += ShowFinishResults;

            // Replays bars requested before this instance existed; entries stay in the dictionary
            // until OnDestroy clears it.
            foreach (var playerHealthAspect in playersHealthAspects)
            {
                StatusBarManager.AddPlayerStatusBar(playerHealthAspect.Key, playerHealthAspect.Value);
            }
        }

        #endregion

        #region public

        public static void AddCapturablePointStatusBar(ICapturableAspect pointaAspect)
        {
            // With no instance the call is dropped, whereas player bars are queued for later.
            Instance?.StatusBarManager.AddCapturablePointStatusBar(pointaAspect);
        }

        public static void AddCapturableBridgeStatusBar(ICapturableAspect bridgeAspect)
        {
            Instance.StatusBarManager.AddCapturableBridgeStatusBar(bridgeAspect);
        }

        public static void AddCapturableWaterBottleVisualAspect(IWaterBottleAspect waterBottleAspect)
        {
            Instance.StatusBarManager.AddCapturableWaterBottleStatusBar(waterBottleAspect);
        }

        /// <summary>
        /// Without an instance the request is queued, with the first config for an aspect kept, and
        /// null is returned, so callers must accept a null element. Example: registering aspect A
        /// twice before the manager exists keeps only the first config, and Start builds one bar
        /// for A.
        /// </summary>
        public static UIPlayerStatusBarElement AddPlayerStatusBar(HealthAspect healthAspect, HealthVisualAspectConfig healthVisualConfig)
        {
            if (Instance == null)
            {
                if (!playersHealthAspects.ContainsKey(healthAspect))
                {
                    playersHealthAspects.Add(healthAspect, healthVisualConfig);
                }

                return null;
            }

            return Instance.StatusBarManager.AddPlayerStatusBar(healthAspect, healthVisualConfig);
        }

        /// <summary>
        /// Mirrors AddPlayerStatusBar: without an instance the queued entry is dropped so Start
        /// will not build its bar; otherwise the live bar is removed.
        /// </summary>
        public static void RemovePlayerStatusBar(HealthAspect healthAspect)
        {
            if (Instance == null)
            {
                if (playersHealthAspects.ContainsKey(healthAspect))
                {
                    playersHealthAspects.Remove(healthAspect);
                }

                return;
            }

            Instance.StatusBarManager.RemoveStatusBar(healthAspect);
        }

        public static void ShowPlayerCastBar(HealthAspect healthAspect, float time)
        {
            Instance.StatusBarManager.ShowPlayerCastBar(healthAspect, time);
        }

        public static void HidePlayerCastBar(HealthAspect healthAspect)
        {
            Instance.statusBarManager.HidePlayerCastBar(healthAspect);
        }

        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Start subscribed without this check, so the unsubscription here is skipped whenever
            // ModeData is null.
            if (SharedSingletons.Game.ModeData != null)
            {
                SharedSingletons.Game.ModeData.SessionFinisher.OnGameFinished -= ShowFinishResults;
            }

            // Returns early with nothing to unsubscribe, but the static queue of health aspects is
            // still cleared so it does not carry into the next instance.
            if (SharedSingletons.NetworkController.ConnectionController == null) //case for tutorial
            {
                Debug.LogUI("UIBattleManager - Unity network controller are null. Is this tutorial?");
                playersHealthAspects.Clear();
                return;
            }
            
            SharedSingletons.NetworkController.ConnectionController.OnConnected -= OnConnect;
            SharedSingletons.NetworkController.ConnectionController.OnDisconnected -= OnDisconnect;
            playersHealthAspects.Clear();
        }

        public void InitMinimapControllerAccess()
        {
            // GetComponentInChildren searches only active children by default, so this must run
            // after the minimap part exists and is active.
            miniMapController = GetComponentInChildren<UIMiniMapController>();
        }

        public void ExitToMainMenu()
        {
            Client.ClientController.ExitToMenu();
        }

        public void ShowAnnouncement(short userId, SpecialKillMessageType type, Team team)
        {
            WarningController.ShowAnnouncement(userId, type, team);
        }

        public void ShowFastFinishPanel(string playePlayFabId, float timeout)
        {
            Panels.FastFinishPanel.ShowFastFinishPanel(playePlayFabId, timeout);
        }

        public void ShowFastFinishResultPanel(bool fastFinishConfirmed, int teamId)
        {
            Panels.FastFinishPanel.ShowFastFinishResultPanel(fastFinishConfirmed, teamId);
        }
        /// <summary>
        /// Stops the HUD canvases from rendering while their GameObjects stay active, unlike
        /// DisableHud, which deactivates the objects.
        /// </summary>
        public void DisableCanvasHud()
        {
            SetActiveHudCanvases(false);
        }

        public void EnableCanvasHud()
        {
            SetActiveHudCanvases(true);
        }

        /// <summary>
        /// Touches neither IsHudEnabled nor the Canvas enabled flags, so it can be combined with
        /// the canvas toggle independently.
        /// </summary>
        public void DisableHud()
        {
            for (int i = 0; i < hudObjects.Length; i++)
            {
                hudObjects[i].SetActive(false);
            }

        }

        public void EnableHud()
        {
            for (int i = 0; i < hudObjects.Length; i++)
            {
                hudObjects[i].SetActive(true);
            }
        }
        
        private void SetActiveHudCanvases(bool state)
        {
            // If hudObjects hold no canvases the cache stays empty and is rebuilt on every call.
            if (hudCanvases.Count == 0)
            {
                for (int i = 0; i < hudObjects.Length; i++)
                {
                    hudCanvases.AddRange(hudObjects[i].GetComponentsInChildren<Canvas>());
                }
            }

            IsHudEnabled = state;

            for (int i = 0; i < hudCanvases.Count; i++)
            {
                hudCanvases[i].enabled = state;
            }
        }

        /// <summary>
        /// Hides only the two joysticks here and hands the rest to the UGUIEquipHandler that must
        /// sit on this same GameObject.
        /// </summary>
        public void HideBattleUI()
        {
            attackJoystick.gameObject.SetActive(false);
            movementJoystick.gameObject.SetActive(false);

            this.GetComponent<UGUIEquipHandler>().DisableHud();
        }


        #region private

        /// <summary>The match is over: the results take the HUD's place.</summary>
        private void ShowFinishResults(Team winnerTeam)
        {
            DisableHud();
            // The results panel is activated directly, without the finish-board checks that the
            // connection handlers use.
            Panels.FinishGameResultsMainPanel.gameObject.SetActive(true);
        }

        private void OnConnect()
        {
            // Exceptions from switching panels are logged here so they do not propagate into the
            // connection controller's event call.
            try
            {
                SetWaitingPanel(false);
            }
            catch (Exception ex)
            {
                Debug.LogErrorUI("UIBattleManager - падшая UI-ка на OnConnect:" + ex);
            }
        }

        private void OnDisconnect()
        {
            try
            {
                SetWaitingPanel(true);
            }
            catch (Exception ex)
            {
                Debug.LogErrorUI("UIBattleManager - падшая UI-ка на OnDisconnect:" + ex);
            }
        }

        /// <summary>
        /// true on disconnect: unless the finish board is showing, hide the HUD and show the
        /// waiting panel. false on connect: always hide the waiting panel, tolerating a missing
        /// controller or panel, then restore the HUD unless on the finish board. Example: a
        /// reconnect after the match ends hides the waiting panel but leaves the HUD off.
        /// </summary>
        private void SetWaitingPanel(bool value)
        {
            if (value)
            {
                if (GameState.ActiveState == GameState.State.FinisBoard)
                    return;
                DisableHud();
                panelsController.WaitingPanel.Show(true);
            }
            else
            {
                panelsController?.WaitingPanel?.Hide();
                if (GameState.ActiveState == GameState.State.FinisBoard)
                    return;
                EnableHud();
            }
        }

        #endregion
    }
}
