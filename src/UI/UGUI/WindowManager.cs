/*
 * Runs the lobby UI of one scene: a navigation stack of full-screen panels and a priority-ordered
 * queue of popup windows shown one after another. Awake registers the singleton, reads the
 * IManageableWindow components from the configured objects and builds the WindowsContainer that
 * the static GetWindow searches. SetRootPanel, PushPanel and the Pop methods show and hide panels
 * by toggling a panel's Canvas when it has one, and its GameObject otherwise.
 * CheckManageableWindows collects popups at set moments (game load, match panel view, custom
 * checks) and shows them from index 0. Each close callback advances the queue until it empties,
 * after which the registered after-actions and tutorials run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using UI.ResultScreen;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = Core.Debug;
using Random = UnityEngine.Random;

namespace UI.UGUI
{
    /// <summary>
    /// Only one instance is live at a time: Awake overwrites the static instance and OnDestroy
    /// clears it, so every static member works on the most recently awakened manager and returns or
    /// logs when none exists.
    /// </summary>
    public class WindowManager : MonoBehaviour
    {
        /// <summary>
        /// Keys for after-show action groups; ExecuteAfterActions treats the presence of a
        /// ShowMatchingPanel key as the signal to only permit, rather than start, tutorials and
        /// chest display.
        /// </summary>
        public enum AfterActionType
        {
            ShowMatchingPanel,
        }

        /// <summary>
        /// Objects whose IManageableWindow component becomes a popup candidate; Awake reads them
        /// once into managedWindowsList in this order.
        /// </summary>
        [SerializeField] protected List<GameObject> managedWindows = new List<GameObject>();

        /// <summary>
        /// Panels reachable by type through PushPanel and SetRootPanel; GetPanelByType and
        /// GetPanelCanvasByType search only this list.
        /// </summary>
        [SerializeField] protected List<PanelTypeEntry> managedPanels = new List<PanelTypeEntry>();

        /// <summary>
        /// Registered only with the WindowsContainer, so these can be fetched with GetWindow but
        /// cannot be pushed by type.
        /// </summary>
        [SerializeField] protected List<PanelTypeEntry> otherPanels = new List<PanelTypeEntry>();
        
        [SerializeField] protected EventSystem eventSystem;
        
        [SerializeField] protected Canvas mainCanvas;

        /// <summary>
        /// Seconds WaitForNonReadyWindowCoroutine keeps polling a ResultNotReady window before
        /// dropping it from the queue.
        /// </summary>
        [SerializeField] protected float checkNonReadyWindowsTimeout = 5;
        
        /// <summary>
        /// Shown flags for windows whose moment is neither login, load game nor custom; they live
        /// with this instance, so a newly created manager shows those windows again.
        /// </summary>
        protected Dictionary<IManageableWindow, bool> windowShowedStatusDictionary = new Dictionary<IManageableWindow, bool>();
        /// <summary>
        /// Static, so load-game windows keyed by WindowId stay marked across manager recreation for
        /// the rest of the app run.
        /// </summary>
        protected static Dictionary<string, bool> windowShowedAtLoadGame = new Dictionary<string, bool>();
        /// <summary>
        /// Popup queue of the current check, sorted by descending priority; index 0 is the window
        /// being shown or waited on, and the close callback removes it.
        /// </summary>
        protected List<IManageableWindow> windowsStack = new List<IManageableWindow>();
        protected List<IManageableWindow> managedWindowsList = new List<IManageableWindow>();
        /// <summary>
        /// Panel navigation history whose top entry is the visible panel. Entries pushed by
        /// FakePushPanel carry only a type, with no GameObject or Canvas.
        /// </summary>
        protected Stack<PanelTypeEntry> panelsStack = new Stack<PanelTypeEntry>();
        
        /// <summary>
        /// Handle of the wait that ShowWindow starts for a ResultNotReady window.
        /// </summary>
        Coroutine waitForNonReadyWindowCoroutine;

        protected static WindowManager instance;
        static WindowsContainer windowsContainer;

        /// <summary>
        /// Both accessors return null while no manager is alive.
        /// </summary>
        public static EventSystem EventSystem => instance?.eventSystem;

        public static Canvas MainCanvas => instance?.mainCanvas;

        /// <summary>
        /// Raised with the type of the panel that ends up on top after a push, a pop or a fake push
        /// or pop.
        /// </summary>
        public static System.Action<PanelType> OnPanelShowed;

        /// <summary>
        /// Raised at the end of ExecuteAfterActions, once the popup sequence has nothing ready left
        /// to show.
        /// </summary>
        public static System.Action OnAllReadyPanelsShowed;

        /// <summary>
        /// One-shot action lists: ExecuteActions clears each list after running it, so an action
        /// added once runs at most once. Frontend actions run on a match panel show; before-show
        /// actions run just before the first ready popup appears.
        /// </summary>
        private static List<System.Action> frontendActions = new List<System.Action>();
        private static List<System.Action> beforeShowFrontEndPanelsActions = new List<System.Action>();
        /// <summary>
        /// Grouped by type so RemoveAllAfterShowPanelsActionsByType can drop one group at a time.
        /// </summary>
        private static Dictionary<AfterActionType, List<System.Action>> afterShowFrontEndPanelsActions = new Dictionary<AfterActionType, List<System.Action>>();

        /// <summary>
        /// False when no manager exists, because a null-propagated count does not compare greater
        /// than zero.
        /// </summary>
        public static bool PopupWindowsInProcessing => instance?.windowsStack?.Count > 0;

        /// <summary>
        /// Does nothing before Awake or after OnDestroy.
        /// </summary>
        public static void SetActiveLobbyUI(bool transparent)
        {
            if (instance == null)
            {
                return;
            }
            GetWindow<MatchGamePanel>().Transparent = transparent;
            CurrencyDisplay.Transparent = transparent;
        }

        void Awake()
        {
            // The last awakened manager becomes the static instance that every static member uses.
            instance = this;
            Input.multiTouchEnabled = false;
            windowShowedStatusDictionary.Clear();
            windowsStack.Clear();
            panelsStack.Clear();
            // Login-moment shown flags are wiped when the backend raises onLoadBasic and on
            // logout, so those windows can appear again for the player.
            SolleTia.BackEnd.PlayFabCtrl.onLoadBasic += ClearPlayerPrefsWindowInfo;
            SolleTia.BackEnd.PlayFabLoginCtrl.onLogOut += OnLogout;
            foreach (GameObject managedWindowObject in managedWindows)
            {
                IManageableWindow managedWindow = managedWindowObject.GetComponent<IManageableWindow>();
                managedWindowsList.Add(managedWindow);
            }
            
            // Publishes the level thresholds of two specific window kinds before any popup check
            // runs.
            SetInfoAboutCheckedLevels(managedWindowsList);

            // GetWindow searches both panel lists through this container, while navigation by type
            // uses only managedPanels.
            windowsContainer = new WindowsContainer(new[] { managedPanels, otherPanels });
        }

        void OnDestroy()
        {
            // Clearing the statics makes later static calls log or return null instead of using
            // this instance.
            instance = null;
            windowsContainer = null;
            SolleTia.BackEnd.PlayFabCtrl.onLoadBasic -= ClearPlayerPrefsWindowInfo;
            SolleTia.BackEnd.PlayFabLoginCtrl.onLogOut -= OnLogout;
            windowShowedStatusDictionary.Clear();
            // Popups are reported done on destruction as well as when the queue empties in
            // OnWindowClosedCallback.
            SolleTia.BackEnd.PlayFabMinerCtrl.SetPopupShowed();
        }

        /// <summary>
        /// The custom moment admits custom-condition windows, login windows and not-yet-shown
        /// load-game windows.
        /// </summary>
        public static void CheckCustomWindows()
        {
            instance?.CheckManageableWindows(WindowShowMoment.ShowAtCustomConditions);
        }

        /// <summary>
        /// Builds the popup queue for one moment and starts showing it. Nothing is queued while a
        /// tutorial part is available, a tutorial is active or the combat tutorial was just passed;
        /// in that case only the shop redirect flag is cleared. Each window's own ShowMoment
        /// decides whether this moment admits it. UpdateWindowStack keeps only ShouldBeShown and
        /// ResultNotReady windows, and the queue is then sorted, trimmed and shown from index 0.
        /// </summary>
        void CheckManageableWindows(WindowShowMoment momentOfCheck)
        {
            if (!TutorialManager.HasAvailableTutorialPart() && PosibleToShowWindows())
            {
                // A pending premium shop redirect takes over match panel checks: the flag is
                // consumed and no popups are queued this time.
                if (PlayerPrefs.HasKey(RedirectToShopKey()) &&
                    (momentOfCheck == WindowShowMoment.ShowAtViewMatchPanel ||
                     momentOfCheck == WindowShowMoment.ShowAtEnterMatchPanel))
                {
                    PlayerPrefs.DeleteKey(RedirectToShopKey());
                    StartCoroutine(DelayedPremiumShopRedirect(0.1f));
                    return;
                }

                // Any queue left from an earlier check is discarded.
                windowsStack.Clear();
                foreach (var window in managedWindowsList)
                {
                    // True only for the two match panel moments.
                    bool isMatchGamePanelStatus = (momentOfCheck == WindowShowMoment.ShowAtEnterMatchPanel ||
                                                  momentOfCheck == WindowShowMoment.ShowAtViewMatchPanel) &&
                                                  momentOfCheck != WindowShowMoment.ShowAtLoadGame;

                    switch (window.ShowMoment)
                    {
                        // Login windows show once per player id, only while logged in, and at any
                        // moment except game load.
                        case WindowShowMoment.ShowAtLogin:
                            if (SolleTia.BackEnd.PlayFabCtrl.IsLogged && !IsWindowAlreadyShowed(window) && momentOfCheck != WindowShowMoment.ShowAtLoadGame)
                            {
                                UpdateWindowStack(window);
                            }

                            break;
                        // Enter-match windows show once per manager lifetime, and only from a
                        // match panel check.
                        case WindowShowMoment.ShowAtEnterMatchPanel:
                            if (!IsWindowAlreadyShowed(window) & isMatchGamePanelStatus)
                            {
                                UpdateWindowStack(window);
                            }

                            break;
                        // View-match windows have no shown flag and are queued on every match
                        // panel check.
                        case WindowShowMoment.ShowAtViewMatchPanel:
                            if (isMatchGamePanelStatus)
                            {
                                UpdateWindowStack(window);
                            }

                            break;
                        // Custom windows are never marked shown and qualify at every moment except
                        // game load.
                        case WindowShowMoment.ShowAtCustomConditions:
                            if (momentOfCheck != WindowShowMoment.ShowAtLoadGame)
                            {
                                UpdateWindowStack(window);
                            }

                            break;
                        // Load-game windows qualify at any moment, including match panel and
                        // custom checks, until the static dictionary marks them.
                        case WindowShowMoment.ShowAtLoadGame:
                            if (!IsWindowAlreadyShowed(window))
                            {
                                UpdateWindowStack(window);
                            }
                            break;
                    }
                }

                if (windowsStack.Count > 0)
                {
                    // Highest WindowPriority comes first; List.Sort is unstable, so windows with
                    // equal priority may come out in any order.
                    windowsStack.Sort((x, y) => y.WindowPriority.CompareTo(x.WindowPriority));

                    // A window is dropped when its position exceeds its MaxWindowsStackSizeToShow.
                    // Example: sorted A(max 5), B(max 0), C(max 2): B at index 1 has 0 < 1 and is
                    // removed, i steps back, and C, now at index 1, is checked and kept because 2
                    // >= 1.
                    for (int i = 0; i < windowsStack.Count; i++)
                    {
                        if (windowsStack[i].MaxWindowsStackSizeToShow < i)
                        {
                            windowsStack.RemoveAt(i);
                            i--;
                        }
                    }

                    // Before-show actions run only once a queued window can show immediately. If
                    // every window is ResultNotReady, they are discarded and after-actions run at
                    // once while the first window is waited on.
                    bool hasReadyState = false;
                    foreach (var win in windowsStack)
                    {
                        if (win.ShowState != WindowShowState.ResultNotReady)
                        {
                            hasReadyState = true;
                            ExecuteActions(beforeShowFrontEndPanelsActions);
                            break;
                        }
                    }

                    // Only index 0 is shown now; the rest follow through OnWindowClosedCallback or
                    // ShowWindow's skip logic.
                    var firstWindow = windowsStack[0];
                    ShowWindow(firstWindow);

                    if (!hasReadyState)
                    {
                        beforeShowFrontEndPanelsActions.Clear();
                        ExecuteAfterActions();
                    }
                }
                else
                {
                    beforeShowFrontEndPanelsActions.Clear();
                    ExecuteAfterActions();
                }
            }
            else
            {
                // Same key as RedirectToShopKey: a redirect requested while popups are blocked is
                // dropped rather than kept for later.
                string key = SolleTia.BackEnd.PlayFabCtrl.PlayFabId + "ShopPremiumRedirect";
                if (PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.DeleteKey(key);                    
                }
            }
        }

        /// <summary>
        /// Opens the shop panel after a short real-time delay and switches it to its premium
        /// section in the push callback. PushPanel does nothing when the panel stack is empty, and
        /// the callback then never runs.
        /// </summary>
        private IEnumerator DelayedPremiumShopRedirect(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            PushPanel(PanelType.ShopPanel, callback: shopPanel =>
            {
                ShopPanel shopPanelComponent = shopPanel.GetComponent<ShopPanel>();
                shopPanelComponent.OnClickPremiums();
            });
        }

        /// <summary>
        /// Runs every after-show group, then starts or only permits tutorials and lobby chests.
        /// Lists are cleared, not removed, so a ShowMatchingPanel key stays present with an empty
        /// list. It keeps selecting the permit-only branch on later calls until
        /// RemoveAllAfterShowPanelsActionsByType drops it.
        /// </summary>
        void ExecuteAfterActions()
        {
            bool hasMatchAction = false;
            foreach (var pair in afterShowFrontEndPanelsActions)
            {
                if (pair.Key == AfterActionType.ShowMatchingPanel)
                {
                    hasMatchAction = true;
                }

                ExecuteActions(pair.Value);
            }

            if (!hasMatchAction)
            {
                // With no match action pending, dynamic tutorials are raised now and chest display
                // starts together with token progress.
                if (Tutorial.DynamicTutorial.DynamicTutorialsController.Instance != null)
                {
                    Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.StartRaiseTutorials();
                }
                MatchPanelChestsUIHandler matchPanelChestsUIHandler = GetWindow<MatchPanelChestsUIHandler>();
                if (matchPanelChestsUIHandler != null)
                {
                    matchPanelChestsUIHandler.AllowShowChests();
                    matchPanelChestsUIHandler.StartShowTokensChestsProgress();
                }
            }
            else
            {
                // With a match action pending, chests and tutorials are only allowed here, not
                // started.
                MatchPanelChestsUIHandler matchPanelChestsUIHandler = GetWindow<MatchPanelChestsUIHandler>();
                matchPanelChestsUIHandler.AllowShowChests();
                Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.AllowRaiseTutorials();
            }
            OnAllReadyPanelsShowed?.Invoke();
        }

        /// <summary>
        /// Per-player PlayerPrefs key; its presence alone is the redirect flag, and the stored
        /// value is never read here.
        /// </summary>
        public static string RedirectToShopKey()
        {
            return SolleTia.BackEnd.PlayFabCtrl.PlayFabId + "ShopPremiumRedirect";
        }

        public static void ClearRedirectToShopAction()
        {
            if (PlayerPrefs.HasKey(RedirectToShopKey()))
            {
                PlayerPrefs.DeleteKey(RedirectToShopKey());
            }
        }

        /// <summary>
        /// Frontend actions and the auto counting switch run before the instance check, so they
        /// happen even without a manager. Popups are checked only when no sequence is in progress,
        /// so returning to the match panel mid-queue does not restart it.
        /// </summary>
        public static void OnShowMatchGamePanel()
        {
            CurrencyDisplay.EnableAutoCounting(false);
            ExecuteActions(frontendActions);
            if (instance == null)
            {
                Debug.LogErrorUI("Window Manager isn't initialized!");
                return;
            }
            PlayFabOffersCtrl.TryShowPopupOffers();
            if (instance.windowsStack == null || instance.windowsStack.Count == 0)
            {
                instance.CheckManageableWindows(WindowShowMoment.ShowAtViewMatchPanel);
            }
        }

        /// <summary>
        /// Same guard as above with the load-game moment, which excludes login, custom and
        /// enter-match windows.
        /// </summary>
        public static void OnGameLoaded()
        {
            if (instance == null)
            {
                Debug.LogErrorUI("Window Manager isn't initialized!");
                return;
            }
            if (instance.windowsStack == null || instance.windowsStack.Count == 0)
            {
                instance.CheckManageableWindows(WindowShowMoment.ShowAtLoadGame);
            }
        }

        /// <summary>
        /// Null before Awake or after OnDestroy, when the container is unset.
        /// </summary>
        public static T GetWindow<T>() where T : MonoBehaviour
        {
            return windowsContainer?.GetWindow<T>();
        }

        /// <summary>
        /// Replaces the whole navigation history with one panel. Every real entry is hidden and
        /// gets OnCustomDisable, while fake entries without a GameObject are dropped without
        /// closing. The new panel is shown, pushed, announced through OnPanelShowed and passed to
        /// the callback.
        /// </summary>
        public static void SetRootPanel(PanelType panelType, bool animated = false, Action<GameObject> callback = null)
        {
            if (instance == null)
            {
                Debug.LogErrorUI("Window Manager isn't initialized!");
                return;
            }
            var panelObj = instance.GetPanelByType(panelType);
            var canvas = instance.GetPanelCanvasByType(panelType);
            if (panelObj == null)
            {
                Debug.LogErrorUI($"Panel with type '{panelType:G}' wasn't found!");
                return;
            }
            foreach (var entry in instance.panelsStack)
            {
                if (entry != null && entry.panelGameObject != null)
                {
                    // A panel with its own Canvas is hidden by disabling that Canvas, which leaves
                    // its GameObject and scripts active; a panel without one has its GameObject
                    // deactivated.
                    if (entry.canvas != null)
                    {
                        entry.canvas.enabled = false;        
                    }
                    else
                    {
                        entry.panelGameObject.SetActive(false);
                    }
                    entry.panelGameObject.GetComponent<ICustomPanel>()?.OnCustomDisable();
                }
            }
            instance.panelsStack.Clear();
            if (canvas != null)
            {
                canvas.enabled = true;
            }
            else
            {
                panelObj.SetActive(true);
            }
            panelObj.GetComponent<ICustomPanel>()?.OnCustomEnable();
            PushStackPanel(panelType, panelObj, canvas);
            callback?.Invoke(panelObj);
        }

        /// <summary>
        /// Callers have already checked instance; this pushes the entry and raises OnPanelShowed.
        /// </summary>
        static void PushStackPanel(PanelType panelType, GameObject panelObject, Canvas panelCanvas)
        {
            instance.panelsStack.Push(new PanelTypeEntry
            {
                panelGameObject = panelObject, type = panelType, canvas = panelCanvas
            });
            OnPanelShowed?.Invoke(panelType);
        }


        /// <summary>
        /// Shows a panel on top of the current one. It acts only when the stack already has an
        /// entry, so SetRootPanel must run first; with an empty stack nothing is shown and the
        /// callback is not invoked. Pushing the panel already on top changes nothing but still
        /// invokes the callback. With disablePrevious false, the old top stays visible under the
        /// new one.
        /// </summary>
        public static void PushPanel(PanelType panelType, bool disablePrevious = true, Action<GameObject> callback = null)
        {
            if (instance == null)
            {
                Debug.LogErrorUI("Window Manager isn't initialized!");
                return;
            }
            var panelObj = instance.GetPanelByType(panelType);
            var canvas = instance.GetPanelCanvasByType(panelType);
            if (panelObj == null)
            {
                Debug.LogErrorUI($"Panel with type '{panelType:G}' wasn't found!");
                return;
            }
            if (instance.panelsStack.Count > 0)
            {
                var entry = instance.panelsStack.Peek();
                if (entry.panelGameObject != panelObj)
                {
                    if (disablePrevious)
                    {
                        if (entry.canvas != null)
                        {
                            entry.canvas.enabled = false;        
                        }
                        else if (entry.panelGameObject != null)
                        {
                            entry.panelGameObject.SetActive(false);
                        }
                        else
                        {
                            TryDisablePanelWithType(entry.type);
                        }

                        if (entry.panelGameObject != null)
                        {
                            entry.panelGameObject.GetComponent<ICustomPanel>()?.OnCustomDisable();
                        }
                    }
                    if (canvas != null)
                    {
                        canvas.enabled = true;
                    }
                    else
                    {
                        panelObj.SetActive(true);
                    }
                    panelObj.GetComponent<ICustomPanel>()?.OnCustomEnable();
                    PushStackPanel(panelType, panelObj, canvas);
                }
                callback?.Invoke(panelObj);
            }
        }

        /// <summary>
        /// Closes panels recorded by type only, using each panel's own close or back method; types
        /// not listed here are left as they are.
        /// </summary>
        static void TryDisablePanelWithType(PanelType panelType)
        {
            switch (panelType)
            {
                case PanelType.UpgradesPanel:
                    GetWindow<SolleTia.CharacterUpgrades.UI.CharacterUpgradeBlock>().ForceClose();
                    break;
                case PanelType.StatisticsPanel:
                    GetWindow<StatisticsPanel>().OnBack();
                    break;
                case PanelType.WorkshopPanel:
                    GetWindow<WorkshopPanel>().CloseMainPanel();
                    break;
                case PanelType.QuestsPanel:
                    GetWindow<QuestsPanel>().Close();
                    break;
                case PanelType.ShopPanel:
                    GetWindow<ShopPanel>().OnBack();
                    break;
                case PanelType.RoadmapPanel:
                    GetWindow<MatchGamePanel>().CloseRoadMapPanel();
                    break;
                case PanelType.ShopClothesPanel:
                    GetWindow<ShopClothesPanel>()?.OnBack();
                    break;
                case PanelType.EquipmentPanel:
                    GetWindow<CharacterEquipmentPanel>()?.ClickBack();
                    break;
                case PanelType.ChangeNameWindowPanel:
                    GetWindow<ChangeNameWindow>()?.HideWindow();
                    break;
                case PanelType.LobbyChestPanel:
                    GetWindow<MatchPanelChestsUIHandler>()?.TryHidePanel();
                    break;
                default:
                break;
            }
        }

        /// <summary>
        /// Toggles the MatchGamePanel entry wherever it sits in the stack. Entries are popped into
        /// a temporary stack down to and including it, then pushed back, which restores the
        /// original order. If no such entry exists, the whole stack is cycled and nothing changes.
        /// </summary>
        static void SetMatchGamePanelState(bool state)
        {
            Stack<PanelTypeEntry> reversedStack = new Stack<PanelTypeEntry>();
            while (instance.panelsStack.Count > 0)
            {
                var entry = instance.panelsStack.Pop();
                reversedStack.Push(entry);
                if (entry.type == PanelType.MatchGamePanel)
                {
                    if (entry.canvas != null)
                    {
                        entry.canvas.enabled = state;        
                    }
                    else
                    {
                        entry.panelGameObject.SetActive(state);
                    }
                    var panel = entry.panelGameObject.GetComponent<ICustomPanel>();
                    if (state)
                    {
                        panel?.OnCustomEnable();
                    }
                    else
                    {
                        panel?.OnCustomDisable();
                    }
                    break;
                }
            }
            while (reversedStack.Count > 0)
            {
                var entry = reversedStack.Pop();
                instance.panelsStack.Push(entry);
            }
        }


        /// <summary>
        /// Removes the top panel and reveals the one below it; the last entry is never popped, so
        /// the root stays. OnPanelShowed fires with whatever is on top afterwards, even when
        /// nothing was popped.
        /// </summary>
        public static void PopCurrentPanel()
        {
            if (instance == null)
            {
                Debug.LogErrorUI("Window Manager isn't initialized!");
                return;
            }
            if (instance.panelsStack.Count > 1)
            {
                var entry = instance.panelsStack.Pop();
                
                if (entry.panelGameObject != null)
                {
                    if (entry.canvas != null)
                    {
                        entry.canvas.enabled = false;
                    }
                    else
                    {
                        entry.panelGameObject.SetActive(false);
                    }
                }

                if (entry.panelGameObject != null)
                {
                    entry.panelGameObject.GetComponent<ICustomPanel>()?.OnCustomDisable();
                }
                // Count was above one before the pop, so Peek has an entry.
                var prevEntry = instance.panelsStack.Peek();
                if (prevEntry != null)
                {
                    if (prevEntry.canvas != null)
                    {
                        prevEntry.canvas.enabled = true;
                    }
                    else if (prevEntry.panelGameObject != null)
                    {
                        prevEntry.panelGameObject.SetActive(true);
                    }
                    
                    if (prevEntry.panelGameObject != null)
                    {
                        prevEntry.panelGameObject.GetComponent<ICustomPanel>()?.OnCustomEnable();
                    }
                }
                else
                {
                    Debug.LogErrorUI("Panel is null!");
                }
            }
            PanelType? pt = GetLastPanelType();
            if (pt != null)
            {
                OnPanelShowed?.Invoke(pt.Value);
            }
        }

        /// <summary>
        /// Pops and hides every entry above the root, then re-shows the root. OnPanelShowed is not
        /// raised here.
        /// </summary>
        public static void PopToRootPanel()
        {
            if (instance == null)
            {
                Debug.LogErrorUI("Window Manager isn't initialized!");
                return;
            }
            while (instance.panelsStack.Count > 1)
            {
                var entry = instance.panelsStack.Pop();
                if (entry.canvas != null)
                {
                    entry.canvas.enabled = false;
                }
                else if (entry.panelGameObject != null)
                {
                    entry.panelGameObject.SetActive(false);
                }
                if (entry.panelGameObject != null)
                {
                    entry.panelGameObject.GetComponent<ICustomPanel>()?.OnCustomDisable();
                }
            }

            var rootEntry = instance.panelsStack.Peek();
            if (rootEntry.canvas != null)
            {
                rootEntry.canvas.enabled = true;
            }
            else
            {
                rootEntry.panelGameObject.SetActive(true);
            }
            rootEntry.panelGameObject.GetComponent<ICustomPanel>()?.OnCustomEnable();
        }

        /// <summary>
        /// Closes the top panel through TryDisablePanelWithType, then repeats while more than one
        /// entry remains, for at most counter calls. With the default 3, the calls run with 3, 2
        /// and 1, and the call with 0 returns at once. This method never pops the stack itself; the
        /// count falls only through what the close methods do.
        /// </summary>
        public static void PopRedundantPanels(int counter = 3)
        {
            if (counter == 0)
            {
                return;
            }
            
            PanelType? pt = GetLastPanelType();
            if (pt != null)
            {
                TryDisablePanelWithType(pt.Value);
            }

            // Stops when no manager exists or only the root is left.
            if (!(instance?.panelsStack == null || instance.panelsStack.Count <= 1))
            {
                PopRedundantPanels(--counter);
            }
        }
        
        public static void AddFrontendAction(System.Action action)
        {
            frontendActions.Add(action);
        }

        public static void AddBeforeShowPanelsActions(System.Action action)
        {
            beforeShowFrontEndPanelsActions.Add(action);
        }

        /// <summary>
        /// Actions are grouped by type, and a group's list is created on first use.
        /// </summary>
        public static void AddAfterShowPanelsActions(AfterActionType type, System.Action action)
        {
            if (!afterShowFrontEndPanelsActions.ContainsKey(type))
            {
                afterShowFrontEndPanelsActions.Add(type, new List<System.Action>());
            }
            afterShowFrontEndPanelsActions[type].Add(action);
        }

        public static void RemoveAllAfterShowPanelsActionsByType(AfterActionType type)
        {
            if (afterShowFrontEndPanelsActions.ContainsKey(type))
            {
                afterShowFrontEndPanelsActions.Remove(type);
            }
        }

        /// <summary>
        /// Null entries are skipped, and the list is emptied after the run, which makes every
        /// action one-shot.
        /// </summary>
        private static void ExecuteActions(List<System.Action> actions)
        {
            foreach (var action in actions)
            {
                action?.Invoke();
            }
            actions.Clear();
        } 

        /// <summary>
        /// The first matching entry wins if a type appears twice; the result is null when the type
        /// is not in managedPanels.
        /// </summary>
        GameObject GetPanelByType(PanelType panelType)
        {
            foreach (var entry in managedPanels)
            {
                if (entry.type == panelType)
                {
                    return entry.panelGameObject;   
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetPanelByType; null means either no entry or an entry without a Canvas.
        /// </summary>
        Canvas GetPanelCanvasByType(PanelType panelType)
        {
            foreach (var entry in managedPanels)
            {
                if (entry.type == panelType)
                {
                    return entry.canvas;
                }
            }
            return null;
        }

        /// <summary>
        /// Shown state lives in a different store per moment. Login windows use PlayerPrefs under
        /// the player id plus WindowId, and load-game windows use the static dictionary. Custom
        /// windows never count as shown. All other moments use the per-instance dictionary keyed by
        /// the window object.
        /// </summary>
        bool IsWindowAlreadyShowed(IManageableWindow window)
        {
            switch (window.ShowMoment)
            {
                case WindowShowMoment.ShowAtLogin:
                    return PlayerPrefs.HasKey(SolleTia.BackEnd.PlayFabCtrl.PlayFabId + window.WindowId);
                case WindowShowMoment.ShowAtLoadGame:
                    return windowShowedAtLoadGame.ContainsKey(window.WindowId) && windowShowedAtLoadGame[window.WindowId];
                case WindowShowMoment.ShowAtCustomConditions:
                    return false;
                default:
                    return windowShowedStatusDictionary.ContainsKey(window) && windowShowedStatusDictionary[window];
            }
        }
        
        /// <summary>
        /// Writes the flag into the same store IsWindowAlreadyShowed reads for that moment; custom
        /// windows get no flag and so can repeat.
        /// </summary>
        void SetWindowShowed(IManageableWindow window)
        {
            switch (window.ShowMoment)
            {
                case WindowShowMoment.ShowAtLogin:
                    PlayerPrefs.SetInt(SolleTia.BackEnd.PlayFabCtrl.PlayFabId + window.WindowId, 1);
                    break;
                case WindowShowMoment.ShowAtLoadGame:
                    windowShowedAtLoadGame[window.WindowId] = true;
                    break;
                case WindowShowMoment.ShowAtCustomConditions:
                    break;
                default:
                    windowShowedStatusDictionary[window] = true;
                    break;
            }
        }

        /// <summary>
        /// Popups are blocked during a tutorial and right after the combat tutorial has been
        /// passed.
        /// </summary>
        private bool PosibleToShowWindows()
        {
            return !TutorialManager.TutorialIsActive && !TutorialManager.CombatTutorJustPassed();
        }

        /// <summary>
        /// Only login windows keep flags in PlayerPrefs, so only their keys for the current player
        /// id are removed.
        /// </summary>
        void ClearPlayerPrefsWindowInfo()
        {
            foreach (var window in managedWindowsList)
            {
                if (window.ShowMoment == WindowShowMoment.ShowAtLogin)
                {
                    var key = SolleTia.BackEnd.PlayFabCtrl.PlayFabId + window.WindowId;
                    if (PlayerPrefs.HasKey(key))
                    {
                        PlayerPrefs.DeleteKey(key);
                    }
                }
            }
        }

        /// <summary>
        /// Emptying the queue makes PopupWindowsInProcessing false and lets the next check build a
        /// fresh queue.
        /// </summary>
        void OnLogout()
        {
            ClearPlayerPrefsWindowInfo();
            windowsStack?.Clear();
        }

        /// <summary>
        /// Only windows that will show or may become ready are queued; ShouldBeNotShown and any
        /// other state are ignored.
        /// </summary>
        void UpdateWindowStack(IManageableWindow window)
        {
            if (windowsStack == null)
            {
                windowsStack = new List<IManageableWindow>();
            }

            if (window.ShowState == WindowShowState.ShouldBeShown ||
                window.ShowState == WindowShowState.ResultNotReady)
            {
                windowsStack.Add(window);
            }
        }

        /// <summary>
        /// Set as each shown window's OnWindowClose. It removes the closed window, drops leading
        /// windows that have turned ShouldBeNotShown, and shows the next one. With nothing left, it
        /// opens a pending premium shop redirect, or else processes tutorials and runs
        /// after-actions. Once the queue is empty, the backend is told popups are done.
        /// </summary>
        void OnWindowClosedCallback(IManageableWindow window)
        {
            if (windowsStack != null && windowsStack.Count > 0)
            {
                windowsStack.Remove(window);
                while (windowsStack.Count > 0)
                {
                    if (windowsStack[0].ShowState == WindowShowState.ShouldBeNotShown)
                    {
                        Debug.LogErrorUI("Skip window because he change he state to ShouldBeNotShown: " +
                                         windowsStack[0].WindowId + " ");
                        windowsStack?.RemoveAt(0);
                    }
                    else
                    {
                        break;
                    }
                }

                if (windowsStack.Count > 0)
                {
                    var firstWindow = windowsStack[0];
                    // True only when every remaining window is ResultNotReady; in that case
                    // after-actions run right away instead of waiting for a ready window to close.
                    bool hasReadyState = true;
                    foreach (var win in windowsStack)
                    {
                        if (win.ShowState != WindowShowState.ResultNotReady)
                        {
                            hasReadyState = false;
                            break;
                        }
                    }

                    ShowWindow(firstWindow);

                    if (hasReadyState)
                    {
                        ExecuteAfterActions();
                    }
                }
                else if (PlayerPrefs.HasKey(RedirectToShopKey()))
                {
                    PlayerPrefs.DeleteKey(RedirectToShopKey());
                    PushPanel(PanelType.ShopPanel, callback: shopPanel =>
                       {
                           ShopPanel shopPanelComponent = shopPanel.GetComponent<ShopPanel>();
                           shopPanelComponent.OnClickPremiums();
                       });
                }
                else
                {
                    TutorialManager.ProcessTutorials();
                    ExecuteAfterActions();
                }
            }
            else
            {
                // A callback that arrives with an already empty queue, for example after logout
                // cleared it, only runs after-actions.
                ExecuteAfterActions();
            }

            if (windowsStack.Count == 0)
            {
                SolleTia.BackEnd.PlayFabMinerCtrl.SetPopupShowed();
            }
        }

        /// <summary>
        /// Null when no manager exists or the stack is empty.
        /// </summary>
        public static PanelType? GetLastPanelType()
        {
            return instance?.panelsStack?.Count == 0 ? null : instance?.panelsStack?.Peek()?.type;
        }

        public static PanelTypeEntry GetLastPanelEntry()
        {
            return instance == null || instance.panelsStack == null || instance.panelsStack.Count == 0 ? null : instance?.panelsStack?.Peek();
        }
        
        /// <summary>
        /// Records a panel that is shown by other means, as a type-only entry without GameObject or
        /// Canvas. Pushing the type already on top is refused, but OnPanelShowed still fires.
        /// </summary>
        public static void FakePushPanel(PanelType panelType)
        {
            var lastPT = GetLastPanelType();
            if (lastPT != null && lastPT == panelType)
            {
                Debug.LogErrorUI($"Trying push panel of already pushed type = {panelType}");
            }
            else
            {
                instance?.panelsStack?.Push(new PanelTypeEntry { type = panelType });
            }
            OnPanelShowed?.Invoke(panelType);
        }
        
        /// <summary>
        /// Pops only when the top entry has the given type; otherwise the entry is put back and an
        /// error is logged. Nothing is hidden or disabled here.
        /// </summary>
        public static void FakePopPanel(PanelType panelType)
        {
            if (instance == null || instance.panelsStack == null || instance.panelsStack.Count <= 0)
            {
                Debug.LogUI($"Panel stack are null or empty!!! type {panelType}");
                return;
            }
            var entry = instance.panelsStack.Pop();
            if (entry.type != panelType)
            {
                Debug.LogErrorUI($"Error while pop last panel! Necessary type is {panelType}," +
                                 $"but we poped panel with type {entry.type}");
                instance.panelsStack.Push(entry);
                return;
            }

            var lastPanel = GetLastPanelEntry();
            if (lastPanel != null)
            {
                OnPanelShowed?.Invoke(lastPanel.type);
            }
        }
        
        /// <summary>
        /// Shows a ready window and hooks its close callback, starts a timed wait for a not-ready
        /// one, or removes a ShouldBeNotShown one and recurses onto the new first window. Login,
        /// enter-match and load-game windows are marked shown at display time, so a window closed
        /// early still counts as shown.
        /// </summary>
        void ShowWindow(IManageableWindow window)
        {
            if (window.ShowState == WindowShowState.ShouldBeShown)
            {
                if (window.ShowMoment == WindowShowMoment.ShowAtLogin ||
                    window.ShowMoment == WindowShowMoment.ShowAtEnterMatchPanel ||
                    window.ShowMoment == WindowShowMoment.ShowAtLoadGame)
                {
                    SetWindowShowed(window);
                }
                window.OnWindowClose = OnWindowClosedCallback;
                window.ShowWindow();
            }
            else if (window.ShowState == WindowShowState.ResultNotReady)
            {
                waitForNonReadyWindowCoroutine = StartCoroutine(WaitForNonReadyWindowCoroutine(window));
            }
            else if (window.ShowState == WindowShowState.ShouldBeNotShown)
            {
                windowsStack.Remove(window);
                if (windowsStack.Count > 0)
                {
                    ShowWindow(windowsStack[0]);
                }
            }
        }

        /// <summary>
        /// Polls every half second of real time until the window leaves ResultNotReady or the
        /// timeout passes; with the default 5 seconds that is about ten checks. A window that is
        /// still not ready, or has switched to ShouldBeNotShown, is dropped and the next first
        /// window is shown. Any other window goes back through ShowWindow.
        /// </summary>
        private IEnumerator WaitForNonReadyWindowCoroutine(IManageableWindow window)
        {
            float checkStartTime = Time.time;
            while (window.ShowState == WindowShowState.ResultNotReady && Time.time < (checkStartTime + checkNonReadyWindowsTimeout))
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }

            // Clears the stored handle before the following ShowWindow can start another wait.
            if (waitForNonReadyWindowCoroutine != null)
            {
                StopCoroutine(waitForNonReadyWindowCoroutine);
                waitForNonReadyWindowCoroutine = null;
            }

            if (window.ShowState == WindowShowState.ResultNotReady || window.ShowState == WindowShowState.ShouldBeNotShown)
            {
                windowsStack.Remove(window);
                if (windowsStack.Count > 0)
                {
                    var firstWindow = windowsStack[0];
                    ShowWindow(firstWindow);
                }
            }
            else
            {
                ShowWindow(window);
            }
        }

        /// <summary>
        /// Collects popup objects in queue order, then panel objects from top to bottom, and
        /// reverses the whole list. The result lists the root panel first and the currently shown
        /// popup last. A window that is not a MonoBehaviour adds a null, and fake panel entries add
        /// nothing.
        /// </summary>
        public static GameObject[] GetWindowsContext()
        {
            var list = new List<GameObject>();

            if (instance)
            {
                if (instance.windowsStack != null)
                    foreach (var window in instance.windowsStack)
                    {
                        var monoBehaviour = window as MonoBehaviour;
                        list.Add(monoBehaviour?.gameObject);
                    }
                
                if (instance.panelsStack != null)
                    foreach (var panel in instance.panelsStack)
                    {
                        if (panel?.panelGameObject != null)
                        {
                            list.Add(panel.panelGameObject);
                        }
                    }
                
                list.Reverse();
            }
            
            return list.ToArray();
        }

        /// <summary>
        /// Copies level thresholds from the guest-only level-up window and the change-name window
        /// into ResultScreen.FinishGameInfoContainer; if several windows of one kind exist, the
        /// last one wins.
        /// </summary>
        private void SetInfoAboutCheckedLevels(List<IManageableWindow> manageableWindows)
        {
            foreach (var window in manageableWindows)
            {
                if (window is GuestOnlyLevelupNotificationWindow tempWindow)
                {
                    ResultScreen.FinishGameInfoContainer.GuestOnlyCheckedLevels = tempWindow.GetCheckedLevels();
                }
                if (window is ChangeNameWindow nameWindow)
                {
                    ResultScreen.FinishGameInfoContainer.ChangeNameLevel = nameWindow.GetCheckedLevel();
                }
            }
        }
    }
}
