/*
 * Drives the account login screen, from choosing a sign-in method to handing off to character
 * selection. Button handlers and an auto-login coroutine start PlayFab logins that all report to
 * WhenLoginPlayFab, which checks the user name in ValidateName and then loads basic data through
 * WhenLoadedBasicPlayFab. Success sets needLoadPanel, and LateUpdate opens the character selection
 * panel after a short delay. The waitingCallBack flag is shared by every step: each request sets
 * it, and each callback discards its result when the flag was cleared in between. Which panel is
 * visible is driven by Animator bool parameters, with _state recording the current one for
 * ReinitPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.AdvertisementCore;
using Core.LoadTestBots;
using JetBrains.Annotations;
using Network;
using Network.Logins;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI
{
    public class UserPanel : MonoBehaviour, ICustomPanel
    {
        /// <summary>
        /// Numeric values are spaced by 100 apart from DEVICEID (500) and NAN (0); the enum is not
        /// read anywhere in this class.
        /// </summary>
        public enum LoginType
        {
            NAN = 0,
            Manual = 0x64,
            Android = 0xC8,
            GameCenter = 0x12C,
            VK = 0x190,
            DEVICEID = 500
        }

        /// <summary>
        /// Tracks which sub-panel the login flow is in; ReinitPanel and OnBack choose what to show
        /// next from it.
        /// </summary>
        protected enum State
        {
            LoginTypeSelect,
            Manual = 0x64,
            AndroidAccount = 0xC8,
            NameChange = 0x12C,
            GameCenter = 0x190,
            VK = 0x1f4,
            DeviceIdExistingAcc = 0x258
        }
        
        /// <summary>
        /// Equals the layer index that OnSignUp and OnSignIn pass to GetCurrentAnimatorStateInfo.
        /// </summary>
        protected const int ANIM_LAYER_MANUAL = 1;
        
        private const string AnimatorParamLoginType = "Panel-LoginType";
        private const string AnimatorParamManual = "Panel-Manual";
        private const string AnimatorParamDeviceIdExistingAcc = "Panel-DeviceIdExistingAcc";
        private const string AnimatorParamUserNameSet = "Panel-UserNameSet";
        private const string AnimatorParamAndroidAcc = "Panel-AndroidAccount";
        private const string AnimatorParamGameCenter = "Panel-GameCenter";
        private const string AnimatorParamBack = "Btn-Back";
        private const string AnimatorParamSettings = "Btn-Settings";

        /// <summary>
        /// Not read within this class; the panel load delay actually used is the 0.1 seconds in
        /// LateUpdate.
        /// </summary>
        private const float SHOW_PANEL_MAX_DELAY = 3f;

        /// <summary>
        /// Number of Android attempts MobilePlatformAutoLoginCoroutine makes between its two device
        /// ID attempts.
        /// </summary>
        private const int ANDROID_AUTO_LOGIN_REPEAT_COUNT = 2;
        private const int GAME_CENTER_LOGIN_REPEAT_COUNT = 1;
        
        /// <summary>
        /// Account names longer than this are cut to one character less plus "..", so the label is
        /// at most 15 characters.
        /// </summary>
        private const int DEVICE_ID_LOGIN_BUTTON_ACCOUNT_NAME_TRUNCATE = 14;
        
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; the static helpers below dereference it and need
        /// a live panel.
        /// </summary>
        protected static UserPanel instance;
        
        /// <summary>
        /// -1 means no delay is running; LateUpdate sets a deadline and clears it again once
        /// needLoadPanel is false.
        /// </summary>
        protected float _loadPaneldelayTime = -1f;

        private float loadPanelTime;
        
        public Text[] loginProgresLabels;
        public int autoLoginResetId;

        public InputField userNameLogin;
        public InputField userPasswordLogin;

        public InputField userNameCreate;
        public InputField userEmailCreate;
        public InputField userPasswordCreate;
        public InputField userPassword2Create;

        public InputField userNameSet;
        public GameObject loginTypesGrid;
        public GameObject loginTypeAndroid;
        public GameObject loginTypeGameCenter;
        public RecoveryEmailWindow recoveryEmailWindow;

        public Canvas panelCanvas;
        
        [SerializeField] 
        private GameObject existDeviceIdButton = null;
        
        [SerializeField] 
        private Text existDeviceIdButtonText = null;

        [SerializeField]
        private GameObject newDeviceIdButton = null;

        /// <summary>
        /// Starts as DeviceIdExistingAcc, matching the panel OnEnable shows first.
        /// </summary>
        protected State _state = State.DeviceIdExistingAcc;
        
        /// <summary>
        /// Counts name entry attempts; it is incremented before each name request and reported with
        /// a successful name change.
        /// </summary>
        protected int _enterNameIteration = 1;

        /// <summary>
        /// Set by WhenLoadedBasicPlayFab once basic data is loaded; LateUpdate polls it so the
        /// panel switch happens on the main loop after a short delay.
        /// </summary>
        protected bool needLoadPanel;
        
        /// <summary>
        /// Writes the same status text into every non-null progress label; returns silently when no
        /// panel instance or label array exists.
        /// </summary>
        public static void SetProgresString(string value)
        {
            if (instance == null || instance.loginProgresLabels == null)
                return;

            foreach (var loginProgresLabel in instance.loginProgresLabels)
            {
                if (loginProgresLabel != null)
                    loginProgresLabel.text = value;
            }
        }

        protected Animator animator;

        /// <summary>
        /// Retry count for PlayFabCtrl.LoadBasic; reset to 0 before each first load request.
        /// </summary>
        protected int _loadBasicCounter;

        protected bool _waitingCallBack;
        
        /// <summary>
        /// True while a login, name or load request is outstanding; the setter also mirrors the
        /// value into the Animator bool "waitingCallBack" so the UI can show a busy state.
        /// </summary>
        protected bool waitingCallBack
        {
            get { return _waitingCallBack; }
            set
            {
                _waitingCallBack = value;
                if (animator != null)
                    animator.SetBool("waitingCallBack", value);
            }
        }
        
        /// <summary>
        /// Registers the panel, hides the currency display and friends overlay, clears any pending
        /// request and the typed credentials, and returns to the guest or existing account choice.
        /// </summary>
        private void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.UserPanel, true);
            CurrencyDisplay.Showed = false;
            waitingCallBack = false;
            FriendsOverlayPanel.Show = false; 
            userNameLogin.text = "";
            userPasswordLogin.text = "";
            ShowGuestOrExistingAccPanels();
        }
        
        private void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.UserPanel, false);
        }
        
        /// <summary>
        /// Runs before Start, so the static instance and the Animator are available to the login
        /// callbacks. The game is marked as loaded only while no PlayFab ID is set.
        /// </summary>
        private void Awake()
        {
            WindowManager.SetRootPanel(PanelType.UserPanel);
            animator = GetComponent<Animator>();
            instance = this;

            if (string.IsNullOrEmpty(PlayFabCtrl.PlayFabId))
                WindowManager.OnGameLoaded();
        }

        // Use this for initialization
        private void Start()
        {
            CurrencyDisplay.Showed = false;
            needLoadPanel = false;
            InitLoginTypes();
            if (PlayFabCtrl.IsLogged)
            {
                LoadPanel();
                return;
            }

            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                LoadTestBotsHandler.WriteStatus(LoadTestClientStatus.CreateUser);
                PlayerPrefs.DeleteAll();
                LoginWithNewDeviceId();
                return;
            }
            StatisticCtrl.AccauntUserPanelActivated();
            CheckAutoLogin();
        }

        /// <summary>
        /// MUST HAVE for proper manual triggering of "OnDestroy"
        /// Or the code will break in Editor
        /// </summary>
        [UsedImplicitly]
        protected void OnDestroy()
        {
            // Clears the static reference only when it still points at this panel, so a newer
            // panel's reference is kept.
            if (instance == this)
                instance = null;
        }

        private void Update()
        {
            EditorUpdate();
        }

        /// <summary>
        /// Polls needLoadPanel. The first frame it is set fixes a deadline 0.1 s ahead in unscaled
        /// time, so pausing does not stall it. A later frame past the deadline clears the flag and
        /// opens the next panel. For example, set at t=5.00 the panel loads on the first frame
        /// after t=5.10.
        /// </summary>
        private void LateUpdate()
        {
            if (needLoadPanel)
            {
                SetProgresString("init match panel");
                if (_loadPaneldelayTime == -1f)
                    _loadPaneldelayTime = Time.unscaledTime + 0.1f;

                if (Time.unscaledTime > _loadPaneldelayTime)
                {
                    StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.PhotonConnected);
                    needLoadPanel = false;
                    LoadPanel();
                }
                return;
            }

            _loadPaneldelayTime = -1;
        }

        /// <summary>
        /// Passes every panel and button parameter with false; each Show method calls this first
        /// and then turns its own parameters back on.
        /// </summary>
        protected void HideAllPanels()
        {
            animator.SetBoolParams(false, AnimatorParamDeviceIdExistingAcc, AnimatorParamLoginType, AnimatorParamManual,
                AnimatorParamUserNameSet, AnimatorParamAndroidAcc, AnimatorParamGameCenter, AnimatorParamBack,
                AnimatorParamSettings);
        }

        public void ShowLoginTypePanels()
        {
            HideAllPanels();
            animator.SetBoolParams(true, AnimatorParamLoginType, AnimatorParamBack, AnimatorParamSettings);
            _state = State.LoginTypeSelect;
        }

        public void ShowManualPanels()
        {
            HideAllPanels();
            animator.SetBool(AnimatorParamManual, true);
            animator.SetBoolParams(true, AnimatorParamBack, AnimatorParamSettings);
            _state = State.Manual;
        }

        /// <summary>
        /// Unlike the other Show methods, this one returns without changes when no Animator has
        /// been fetched, because OnEnable calls it through ShowGuestOrExistingAccPanels.
        /// </summary>
        public void ShowGuestOrExistingAccPanels()
        {
            if (animator == null)
                return;

            HideAllPanels();
            animator.SetBoolParams(true, AnimatorParamDeviceIdExistingAcc);
            animator.SetBool(AnimatorParamBack, false);
            animator.SetBool(AnimatorParamSettings, true);
            _state = State.DeviceIdExistingAcc;
            newDeviceIdButton?.SetActive(true);
            // The "use existing guest account" button appears only when a device ID is already
            // stored.
            existDeviceIdButton?.SetActive(DeviceIdController.HasCurrentDeviceId());
            if (existDeviceIdButtonText)
            {
                var accountName = DeviceIdController.GetCurrenAccountName();
                if (string.IsNullOrEmpty(accountName))
                {
                    existDeviceIdButtonText.text = Localization.Get("login_screen_use_guest_account_btn");
                }
                else
                {
                    // For example, a 17 character name becomes its first 13 characters plus "..",
                    // and the label reads the localized button text with the name in parentheses
                    // on a second line.
                    if (accountName.Length > DEVICE_ID_LOGIN_BUTTON_ACCOUNT_NAME_TRUNCATE)
                    {
                        accountName = accountName.Substring(0, DEVICE_ID_LOGIN_BUTTON_ACCOUNT_NAME_TRUNCATE - 1) + "..";
                    }
                    existDeviceIdButtonText.text = string.Format("{0}\n({1})", Localization.Get("login_screen_use_guest_account_btn"), accountName);
                }
            }
            
        }

        public void ShowUserNameSetPanels()
        {
            HideAllPanels();
            animator.SetBoolParams(true, AnimatorParamUserNameSet, AnimatorParamBack, AnimatorParamSettings);
            _state = State.NameChange;
        }

        public void ShowAndroidAccountPanels()
        {
            HideAllPanels();
            animator.SetBoolParams(true, AnimatorParamAndroidAcc, AnimatorParamBack, AnimatorParamSettings);
            _state = State.AndroidAccount;
        }

        /// <summary>
        /// Unlike the other login panels, the settings button stays hidden here.
        /// </summary>
        public void ShowGameCenterPanels()
        {
            HideAllPanels();
            animator.SetBoolParams(true, AnimatorParamGameCenter, AnimatorParamBack);
            _state = State.GameCenter;
        }

        /// <summary>
        /// Static so other code can hide back and settings while a step must not be interrupted; it
        /// throws if no panel instance exists.
        /// </summary>
        public static void LockBackButton()
        {
            instance.animator.SetBoolParams(false, AnimatorParamBack, AnimatorParamSettings);
        }

        public static void UnlockBackButton()
        {
            instance.animator.SetBoolParams(true, AnimatorParamBack, AnimatorParamSettings);
        }

        /// <summary>
        /// Shared failure path. It logs the error and clears both the pending load and the waiting
        /// flag. Unless told to stay quiet, it shows an error window and restores the settings
        /// button. It then redraws the panel for the current state, aborts the basic loader and
        /// logs the PlayFab session out.
        /// </summary>
        protected void ProcessError(string ErrorMessage, bool ignoreAlert = false)
        {
            Core.Debug.LogErrorPlayFab("Login Error: " + ErrorMessage);
            needLoadPanel = false;
            waitingCallBack = false;
            if (!ignoreAlert)
            {
                NotificationViewManager.ShowOldErrorWindow(ErrorMessage);
                instance.animator.SetBool(AnimatorParamSettings, true);
            }
            ReinitPanel();
            PlayFabBasicLoader.Instance.BreakLogin();
            PlayFabLoginCtrl.LogOut(false);
        }

        protected void ReinitPanel()
        {
            // In NameChange state the guest or existing account panel is shown. LoginTypeSelect
            // and Manual keep their current panels.
            switch (_state)
            {
                case State.NameChange:
                    {
                        ShowGuestOrExistingAccPanels();
                        break;
                    }

                case State.AndroidAccount:
                case State.GameCenter:
                case State.VK:
                    ShowLoginTypePanels();
                    break;
                case State.DeviceIdExistingAcc:
                    ShowGuestOrExistingAccPanels();
                    break;
                case State.LoginTypeSelect:
                case State.Manual:
                    break;
                default:
                    Debug.LogErrorUI("Needed Implement UserPanelUgui state: " + _state);
                    break;
            }
        }

        /// <summary>
        /// Both platform buttons start visible. iOS hides the Android button and Android hides the
        /// Game Center button, so other platforms such as the editor show both. The grid is
        /// re-sorted afterwards.
        /// </summary>
        protected void InitLoginTypes()
        {
            loginTypeGameCenter.SetActive(true);
            loginTypeAndroid.SetActive(true);

            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    loginTypeAndroid.SetActive(false);
                    break;
                case RuntimePlatform.Android:
                    loginTypeGameCenter.SetActive(false);
                    break;
            }
            loginTypesGrid.SortChilds();
        }

        #region Buttons

        public void OnLoginTypeManual()
        {
            HideAllPanels();
            ShowManualPanels();
        }

        /// <summary>
        /// ShowLoginTypePanels already turns the back parameter on, so the extra SetBool leaves it
        /// on.
        /// </summary>
        public void OnLoginWithExistingAccountPressed()
        {
            ShowLoginTypePanels();
            animator.SetBool(AnimatorParamBack, true);
        }

        /// <summary>
        /// The Android result goes to WhenLoginPlayFab, which needs waitingCallBack to be true
        /// before the request is made.
        /// </summary>
        public void OnLoginTypeAndroid()
        {
            HideAllPanels();
            ShowAndroidAccountPanels();
            animator.SetBool(AnimatorParamSettings, false);
            waitingCallBack = true;
            SetProgresString("Start Android");
            StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.GooglPlay);
            PlayFabLoginCtrl.LoginWithPlayFabAndroid(WhenLoginPlayFab);
        }

        /// <summary>
        /// Load test bots reuse a device ID saved by an earlier run, or save the freshly generated
        /// one, so repeated runs log in to the same account. The login is always allowed to create
        /// the account.
        /// </summary>
        private void LoginWithNewDeviceId()
        {
            var deviceId = DeviceIdController.GenerateNewDeviceId();
            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                var loadTestDeviceId = LoadTestBotsHandler.ReadDeviceId();
                if (!string.IsNullOrEmpty(loadTestDeviceId))
                {
                    deviceId = loadTestDeviceId;
                }
                else
                {
                    LoadTestBotsHandler.WriteDeviceId(deviceId);
                }

            }
            DeviceIdLogin(deviceId, true);
        }

        private void LoginWithExistDeviceId()
        {
            var deviceId = DeviceIdController.GetCurrentDeviceId();
            DeviceIdLogin(deviceId, false);
        }

        /// <summary>
        /// Shows the waiting view through the Android account panel parameter with back enabled,
        /// then starts the device ID login. The flag decides whether PlayFab may create an account
        /// for an unknown ID.
        /// </summary>
        private void DeviceIdLogin(string deviceId, bool createAccountIfNotExist)
        {
            HideAllPanels();
            animator.SetBool(AnimatorParamAndroidAcc, true);
            animator.SetBool(AnimatorParamBack, true);
            animator.SetBool(AnimatorParamSettings, false);
            _state = State.DeviceIdExistingAcc;
            waitingCallBack = true;
            SetProgresString("Start login with device ID");
            StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.DeviceId);
            PlayFabLoginCtrl.LoginWithDeviceId(deviceId, WhenLoginPlayFab, createAccountIfNotExist);
        }
        
        public void OnExistDeviceIdLogin()
        {
            if (DeviceIdController.HasCurrentDeviceId())
                LoginWithExistDeviceId();
            else
                Debug.LogError("Hasn't deviceid for login!");
        }

        /// <summary>
        /// A stored device ID only causes an error log; a new ID is generated and used anyway.
        /// </summary>
        public void OnNewDeviceIdLogin()
        {
            if (DeviceIdController.HasCurrentDeviceId())
                Debug.LogError("We override device id with new!");
            LoginWithNewDeviceId();
        }

        public void OnLoginTypeGameCenter()
        {
            HideAllPanels();
            ShowGameCenterPanels();
            animator.SetBool(AnimatorParamSettings, false);
            waitingCallBack = true;
            SetProgresString("Start GameCenter");

            StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.GameCenter);
            PlayFabLoginCtrl.LoginWithGameCenter(WhenLoginPlayFab);
        }
        
        #endregion

        #region Login/Registration

        /// <summary>
        /// Central callback for every login route. A result that arrives after waitingCallBack was
        /// cleared, for example by OnBack, is dropped and the panel redrawn. Success moves on to
        /// name validation, and failure goes through ProcessError.
        /// </summary>
        protected void WhenLoginPlayFab(bool result, string ErrorMessage, bool ignoreShowAlert = false)
        {
            if (!waitingCallBack)
            {
                ReinitPanel();
                Debug.LogErrorUI("Broken: WhenLoginPlayFab");
                return;
            }

            if (result)
            {
                StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.Authenticated);
                ValidateName();
            }
            else
                ProcessError(ErrorMessage, ignoreShowAlert);
        }

        /// <summary>
        /// Opens the store page of this app via its bundle identifier; nothing in this class
        /// registers it as a callback.
        /// </summary>
        private void OnAceptOldVersion(bool result)
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
        
        #region Validate Name

        /// <summary>
        /// A missing name, or one that ClearOutName would change, gets a guest name built from the
        /// player ID. Basic data loading then starts right away, without waiting for
        /// SetNameCallback. Otherwise the name is accepted at once. In both branches the load retry
        /// counter restarts at 0.
        /// </summary>
        protected void ValidateName()
        {
            // Reset the validate name result for the new validation
            PlayFabBasicLoader.Instance.ValidateNameResult = null;
            
            SetProgresString("Validate Name");
            var clearOutName = PlayFabUtilities.ClearOutName(PlayFabCtrl.UserName);
            if (string.IsNullOrEmpty(PlayFabCtrl.UserName) || clearOutName != PlayFabCtrl.UserName)
            {
                StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.ChangeName, "Showed");
                _state = State.NameChange;
                _enterNameIteration++;
                waitingCallBack = true;
                SetProgresString("Start SetName");
                PlayFabUserNameCtrl.AddNameToAccount(PlayFabUserNameCtrl.GuestNameFromPlayerId(), SetNameCallback);

                _loadBasicCounter = 0;
                PlayFabCtrl.LoadBasic(WhenLoadedBasicPlayFab);
            }
            else
            {
                PlayFabBasicLoader.Instance.ValidateNameResult = true;
                _loadBasicCounter = 0;
                PlayFabCtrl.LoadBasic(WhenLoadedBasicPlayFab);
            }
        }

        /// <summary>
        /// Filters the typed name on each edit, so the field only ever holds what ClearOutName
        /// keeps.
        /// </summary>
        public void OnNameFieldChange()
        {
            userNameSet.text = PlayFabUtilities.ClearOutName(userNameSet.text);
        }
        
        /// <summary>
        /// Records the name result on the basic loader as true or false. A late callback after the
        /// wait was cancelled counts as false and only redraws the panel.
        /// </summary>
        protected void SetNameCallback(bool result, string ErrorMessage, bool ignoreShowAlert = false)
        {
            if (!waitingCallBack)
            {
                PlayFabBasicLoader.Instance.ValidateNameResult = false;
                ReinitPanel();
                Debug.LogErrorUI("Broken: SetNameCallback");
                return;
            }

            if (result)
            {
                PlayFabBasicLoader.Instance.ValidateNameResult = true;
                StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.ChangeName, "Success",
                    _enterNameIteration);
            }
            else
            {
                PlayFabBasicLoader.Instance.ValidateNameResult = false;
                ProcessError(ErrorMessage, ignoreShowAlert);
            }
        }
        
        #endregion

        /// <summary>
        /// A version check failure redraws the panel and stops, even when no request is pending. A
        /// failed load is retried while _loadBasicCounter is below 2. Counter 0 becomes 1 and
        /// retries, 1 becomes 2 and retries, and at 2 the error is shown, so there are three
        /// attempts in all. Success starts the Photon chat connection and leaves the panel switch
        /// to LateUpdate.
        /// </summary>
        protected void WhenLoadedBasicPlayFab(bool result, bool isVersionValidated)
        {
            if (!isVersionValidated)
            {
                ReinitPanel();
                StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.LoadBasic, "FailedVersion");
                return;
            }

            if (!waitingCallBack)
            {
                ReinitPanel();
                Debug.LogErrorUI("Broken: WhenLoadedBasicPlayFab");
                StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.LoadBasic, "Failed");
                return;
            }

            string ERROR_MESSAGE = "1988: Can't load basic data. Try later please.";
            if (result)
            {
                StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.LoadBasic, "Finished");
                SetProgresString("connecting Ph server");
                PhotonChatCtrl.Connect();
                needLoadPanel = true;
            }
            else
            {
                StatisticCtrl.SetLoginProgress(StatisticCtrl.LoginProgress.LoadBasic, "Failed");
                Debug.LogErrorUI("Can't load Basik!");
                if (_loadBasicCounter < 2)
                {
                    _loadBasicCounter++;
                    PlayFabCtrl.LoadBasic(WhenLoadedBasicPlayFab);
                    return;
                }

                ProcessError(ERROR_MESSAGE);
            }
        }

        /// <summary>
        /// The first press only raises "creation" to open the form. Registration goes ahead only
        /// once layer 1 is in a state tagged "opened". Inputs are checked after trimming: a name of
        /// at least 3 characters, matching passwords and a password of at least 6 characters. Each
        /// failed check goes through ProcessError, which also logs out the session.
        /// </summary>
        public void OnSignUp()
        {
            if (waitingCallBack)
                return;
            if (animator != null)
            {
                animator.SetBool("creation", true);
                if (!animator.GetCurrentAnimatorStateInfo(1).IsTag("opened"))
                    return;
            }
            Reset();

            if (userNameCreate.text.Trim().Length < 3)
            {
                ProcessError(Localization.Get("account_creation_short_username_error_msg"));
                return;
            }

            if (userPasswordCreate.text.Trim() != userPassword2Create.text.Trim())
            {
                ProcessError(Localization.Get("account_creation_different_password_error_msg"));
                return;
            }

            if (userPasswordCreate.text.Trim().Length < 6)
            {
                ProcessError(Localization.Get("account_creation_short_password_error_msg"));
                return;
            }

            animator.SetBool(AnimatorParamSettings, false);
            waitingCallBack = true;
            SetProgresString("Start Registration");
            StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.Standart);
            PlayFabLoginCtrl.RegisterUserToPlayFab(
                userNameCreate.text.Trim(), userEmailCreate.text.Trim(),
                userPasswordCreate.text.Trim(), WhenLoginPlayFab);
        }
        
        /// <summary>
        /// Same opening gate as OnSignUp, except that ignoreAninState skips the animation check for
        /// EditorInit. Input containing "@" is sent as an email login, and anything else as a user
        /// name login.
        /// </summary>
        public void OnSignIn(bool ignoreAninState = false)
        {
            if (waitingCallBack)
                return;

            if (animator != null)
            {
                animator.SetBool("login", true);
                if (!animator.GetCurrentAnimatorStateInfo(1).IsTag("opened") && !ignoreAninState)
                    return;
            }
            Reset();

            animator.SetBool(AnimatorParamSettings, false);
            waitingCallBack = true;
            SetProgresString("Start Login");
            StatisticCtrl.StartLoginProgress(StatisticCtrl.AccountAuthenticationType.Standart);
            string email = userNameLogin.text.Trim();
            string pass = userPasswordLogin.text.Trim();

            if (userNameLogin.text.Trim().Contains("@"))
                PlayFabLoginCtrl.LoginWithPlayFabEmail(email, pass, WhenLoginPlayFab);
            else
                PlayFabLoginCtrl.LoginWithPlayFab(email, pass, WhenLoginPlayFab);
        }

        public static void CallOnBack()
        {
            instance.OnBack();
        }

        /// <summary>
        /// With a request pending, the login is broken off. Otherwise an open creation or login
        /// form is closed back to the login type list. LoginTypeSelect and NameChange go to the
        /// guest choice, and every other state goes to the login type list. ReinitPanel then runs
        /// in every case.
        /// </summary>
        public void OnBack()
        {
            if (_waitingCallBack)
            {
                BreakLogin();
            }
            else
            {
                if (animator != null)
                {
                    if (animator.GetBool("creation") || animator.GetBool("login"))
                    {
                        animator.SetBool("creation", false);
                        animator.SetBool("login", false);
                        animator.SetBool(AnimatorParamSettings, false);
                        ShowLoginTypePanels();
                    }
                    else if (_state == State.LoginTypeSelect || _state == State.NameChange)
                        ShowGuestOrExistingAccPanels();
                    else
                        ShowLoginTypePanels();
                }
            }
            ReinitPanel();
        }
        
        public void OnRecoverPasswordButtonPressed()
        {
            recoveryEmailWindow.InitWithEmail(userNameLogin.text);
        }

        /// <summary>
        /// Ignored while another request is pending; sends the filtered field text as the new name.
        /// </summary>
        public void OnSetName()
        {
            if (waitingCallBack)
                return;
            _enterNameIteration++;
            waitingCallBack = true;

            SetProgresString("Start SetName");
            PlayFabUserNameCtrl.AddNameToAccount(PlayFabUtilities.ClearOutName(userNameSet.text), SetNameCallback);
        }

        /// <summary>
        /// Opens settings and switches it to the account tab once the panel has been pushed.
        /// </summary>
        public void OnSettings()
        {
            WindowManager.PushPanel(PanelType.SettingsPanel, true, newPanel =>
            {
                newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed();
            });
        }
        #endregion

        /// <summary>
        /// When the basic loader reports IsProceedAfterLoad, back and settings are locked and
        /// waitingCallBack stays true, so the running request still completes. Otherwise the flag
        /// is cleared, and the late callbacks take their "Broken" branches.
        /// </summary>
        public void BreakLogin()
        {
            StatisticCtrl.BreakLoginProgress();
            if (PlayFabBasicLoader.Instance.IsProceedAfterLoad)
            {
                LockBackButton();
                _state = State.Manual;
            }
            else
                waitingCallBack = false;

            PlayFabBasicLoader.Instance.BreakLogin();
        }

        protected Coroutine AutoLoginCoroutine;

        /// <summary>
        /// Stops any running auto-login first, so only one coroutine drives the chain.
        /// </summary>
        protected void CheckAutoLogin()
        {
            StopAutoLogin();
            AutoLoginCoroutine = StartCoroutine(MobilePlatformAutoLoginCoroutine());
        }

        protected void StopAutoLogin()
        {
            if (AutoLoginCoroutine != null)
                StopCoroutine(AutoLoginCoroutine);
            AutoLoginCoroutine = null;
        }

        /// <summary>
        /// Tries logins in turn: an existing device ID without account creation, then Android up to
        /// ANDROID_AUTO_LOGIN_REPEAT_COUNT times, then a device ID with creation allowed. The saved
        /// ID is used if one exists, otherwise a new one. Each step polls a local flag each frame
        /// until the shared callback reports.
        /// </summary>
        protected IEnumerator MobilePlatformAutoLoginCoroutine()
        {
            StatisticCtrl.AutoLoginProgress("start");
            HideAllPanels();
            ShowAndroidAccountPanels();
            animator.SetBool(AnimatorParamAndroidAcc, true);
            animator.SetBool(AnimatorParamSettings, false);
            var waitingCoroutineCallBack = false;
            // On success the coroutine is stopped before WhenLoginPlayFab runs, so no further
            // attempts follow. A failure only releases the wait loop so the next attempt starts.
            var coroutineCallBack = new PlayFabCtrl.CallBackWithError((result, message, error) =>
            {
                if (result == true)
                {
                    StatisticCtrl.AutoLoginProgress("finish");
                    StopAutoLogin();
                    WhenLoginPlayFab(true, message, error);
                }
                else
                    waitingCoroutineCallBack = false;
            });

            if (DeviceIdController.HasCurrentDeviceId())
            {
                SetProgresString("Start auto device ID");
                _state = State.DeviceIdExistingAcc;
                // The shared waitingCallBack must be true here too, otherwise WhenLoginPlayFab
                // would treat a successful result as stale.
                waitingCallBack = true;
                waitingCoroutineCallBack = true;
                PlayFabLoginCtrl.LoginWithDeviceId(DeviceIdController.GetCurrentDeviceId(), coroutineCallBack, false);
                while (waitingCoroutineCallBack)
                    yield return null; // waiting callback
            }

            var androidLoginTryCount = 0;
            while (androidLoginTryCount < ANDROID_AUTO_LOGIN_REPEAT_COUNT)
            {
                androidLoginTryCount++;
                SetProgresString("Continue Android(" + androidLoginTryCount + ")");
                _state = State.AndroidAccount;
                waitingCallBack = true;
                waitingCoroutineCallBack = true;
                PlayFabLoginCtrl.LoginWithPlayFabAndroid(coroutineCallBack);
                while (waitingCoroutineCallBack)
                    yield return null; // waiting callback
            }

            SetProgresString("Continue auto device ID");
            _state = State.DeviceIdExistingAcc;
            waitingCallBack = true;
            waitingCoroutineCallBack = true;
            PlayFabLoginCtrl.LoginWithDeviceId(DeviceIdController.HasCurrentDeviceId() ? DeviceIdController.GetCurrentDeviceId() : DeviceIdController.GenerateNewDeviceId(), coroutineCallBack, true);
            while (waitingCoroutineCallBack)
                yield return null; // waiting callback

            // Reached only when every attempt failed, since a success stops the coroutine first.
            StatisticCtrl.AutoLoginProgress("failed");
            ProcessError("Broken mobile device AutoLogin!");
        }

        /// <summary>
        /// Activates the character selection window and hides this panel's canvas instead of
        /// deactivating the object.
        /// </summary>
        protected void LoadPanel()
        {
            WindowManager.GetWindow<CharacterSelectionPanel>().gameObject.SetActive(true);
            panelCanvas.enabled = false;
        }

        /// <summary>
        /// Clears talent buff effects before a new sign-up or sign-in.
        /// </summary>
        protected void Reset()
        {
            TalentsBuffManager.ClearAllAffectedParameters();
        }

        #region Editor

        protected void EditorUpdate()
        {
        }

        /// <summary>
        /// Fills the manual login fields and signs in at once, bypassing the form animation check.
        /// </summary>
        private void EditorInit(string loginValue, string passwordValue)
        {
            ShowManualPanels();
            userNameLogin.text = loginValue;
            userPasswordLogin.text = passwordValue;
            OnSignIn(true);
        }

        #endregion

        /// <summary>
        /// Lets the panel system trigger the same registration and reset as Unity's OnEnable and
        /// OnDisable.
        /// </summary>
        public void OnCustomEnable()
        {
            OnEnable();
        }

        public void OnCustomDisable()
        {
            OnDisable();
        }
    }
}
