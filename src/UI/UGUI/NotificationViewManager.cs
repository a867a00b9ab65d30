/*
 * Opens notification and warning windows from anywhere through static methods, using the one scene
 * instance that registers itself in Awake and clears itself in OnDestroy. Most Show methods build
 * a NotificationViewParams and pass it to ShowNotificationWindowWithParameters. That method loads
 * the prefab from Resources, attaches it under either the redirect parent from
 * MatchingUIController or this instance's panel, initialises its NotificationViewHandler and
 * records it in a static list. CloseNotification is the handler's close callback: it drops the
 * handler from that list and destroys its object. The premium, workshop-slot and
 * insufficient-funds windows skip this path, instantiating their prefabs directly under this
 * instance's panel without being tracked.
 */
namespace UI.UGUI
{
    using System.Collections.Generic;
    using Assets.Scripts.UI.Common;
    using JetBrains.Annotations;
    using UnityEngine;

    public class NotificationViewManager : MonoBehaviour
    {
        /// <summary>
        /// Each constant is a Resources path to a prefab; the params factories and the
        /// direct-instantiation methods below load windows by these paths.
        /// </summary>
        public const string DEFAULT_NOTIFICATION_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/NotificationViews/DefaultNotificationWindow";
        public const string OLD_NOTIFICATION_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/NotificationViews/OldNotificationWindow";
        public const string GUEST_ONLY_LOGOUT_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/GuestOnlyLogoutWindow";
        public const string REDIRECT_LINK_SETTINGS_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/RedirectToLinkSettingsWindow";
        public const string INSUFFICIENT_FUNDS_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/InsufficientFundsWindow";
        public const string CHECK_EQUIPMENT_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/EquipmentWarningWindow";
        public const string PREMIUM_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/PremiumUnlockWarningWindow";
        public const string PREMIUM_UNLOCK_WARNING_VIEW_FOR_SLOTS_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/PremiumUnlockWarningWindowForSlots";
        public const string PREMIUM_UNLOCK_WORKSHOP_SLOTS_WARNING_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/PremiumUnlockWorkshopSlots";
        public const string MONEY_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/RedirectShopMoneyWindow";
        public const string OLD_VERSION_VIEW_PREFAB_RESOURCE = "UGUI/WindowManagement/CustomViews/OldVersionWarningWindow";
        public const string PREFAB_RESOURCE_PURCHASE_RESULT_WINDOW = "UGUI/WindowManagement/CustomViews/PurchaseResultWindow";

        /// <summary>
        /// Parent for windows when no redirect canvas is enabled; assigned in the inspector.
        /// </summary>
        [SerializeField]
        protected GameObject notificationsPanel;

        /// <summary>
        /// Static, so handlers stay tracked across calls; it holds only windows that have a
        /// NotificationViewHandler, and CloseNotification destroys only objects found here.
        /// </summary>
        protected static List<NotificationViewHandler> notificationViewList = new List<NotificationViewHandler>();
        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy, so it is null before the scene object wakes
        /// and after it is destroyed; IsInitialized checks it before any window is shown.
        /// </summary>
        protected static NotificationViewManager Instance;

        [UsedImplicitly]
        private void Awake()
        {
            NotificationViewManager.Instance = this;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            NotificationViewManager.Instance = null;
        }

        public static void ShowOldInfoWindow(string text, NotificationViewCallback callback = null)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.OldInfoViewParams(text, callback));
        }

        public static void ShowOldErrorWindow(string text, NotificationViewCallback callback = null)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.OldErrorViewParams(text, callback));
        }

        public static void ShowOldActionWindow(string text, NotificationViewCallback callback)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.OldActionViewParams(text, callback));
        }

        public static void ShowInfoWindow(string text, GameObject customParent = null, NotificationViewCallback callback = null)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.DefaultInfoViewParams(text, callback));
        }

        public static void ShowErrorWindow(string text, NotificationViewCallback callback = null)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.DefaultErrorViewParams(text, callback));
        }

        public static void ShowActionWindow(string text, NotificationViewCallback callback)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.DefaultActionViewParams(text, callback));
        }

        public static void ShowGuestLogoutActionWindow(NotificationViewCallback callback)
        {
            // The text comes from a localization key instead of a caller argument.
            ShowNotificationWindowWithParameters(
                NotificationViewParams.GuestOnlyLogoutViewParams(Localization.Get("linked_accounts_device_id_only_logout"), callback));
        }

        public static void ShowRedirectToLinkSettingsWindow(string text, NotificationViewCallback callback, string buttonText = null)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.RedirectToLinkSettingsViewParams(text, callback, buttonText));
        }

        public static void MoneyUnlockWarningWindow(string text, NotificationViewCallback callback)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.MoneyUnlockWarningViewParams(text, callback));
        }

        public static void ShowPremiumUnlockWarningWindow(string itemId, OnTapBuyPressed onBuyCallback)
        {
            if (!IsInitialized())
            {
                return;
            }

            // Always parented to this instance's panel and never added to the tracked list; the
            // PremiumUnlockWarningPanel is given the item id before ShowWindow receives the buy
            // callback.
            var g = Instantiate<GameObject>(Resources.Load<GameObject>(PREMIUM_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE), Instance.notificationsPanel.transform, worldPositionStays: false);
            g.GetComponent<PremiumUnlockWarningPanel>().InitWithItemId(itemId);
            g.GetComponent<PremiumUnlockWarningPanel>().ShowWindow(onBuyCallback);
        }

        public static void ShowPremiumWarningWindowForSlots()
        {
            if (!IsInitialized())
            {
                return;
            }

            // The slots warning prefab is only instantiated; no component on it is called here.
            Instantiate(Resources.Load<GameObject>(PREMIUM_UNLOCK_WARNING_VIEW_FOR_SLOTS_PREFAB_RESOURCE), Instance.notificationsPanel.transform, worldPositionStays: false);
        }

        public static void ShowPremiumWarningForWorkshopSlots(WorkshopWarningOption workshopWarningOption)
        {
            if (!IsInitialized())
            {
                return;
            }

            var prefab = Resources.Load<GameObject>(PREMIUM_UNLOCK_WORKSHOP_SLOTS_WARNING_PREFAB_RESOURCE);
            // Passing false for worldPositionStays keeps the prefab's local layout relative to the
            // panel instead of preserving its world position.
            var instantiate = Instantiate(prefab, Instance.notificationsPanel.transform, false);
            instantiate.GetComponent<PremiumWorkshopSlotsWarningWindow>().ShowWindow(workshopWarningOption);
        }

        public static void ShowInsufficientFundsWindow(int necessaryFundsCount, InsufficientFundsWindowType type = InsufficientFundsWindowType.Money, System.Action onClickTransferButton = null, string customText = null)
        {
            if (!IsInitialized())
            {
                return;
            }

            // For the Money type no window is created: the shop panel is pushed and, once it
            // exists, switched to its Money section, so necessaryFundsCount, onClickTransferButton
            // and customText are not used on this branch.
            if (type == InsufficientFundsWindowType.Money)
            {
                WindowManager.PushPanel(PanelType.ShopPanel, true, delegate(GameObject newPanel)
                {
                    newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Money");
                });
            }
            else
            {
                // Other types get the InsufficientFundsWindow prefab, which receives the type, the
                // required amount, the transfer callback and the optional text.
                var g = Instantiate(Resources.Load<GameObject>(INSUFFICIENT_FUNDS_VIEW_PREFAB_RESOURCE), Instance.notificationsPanel.transform, worldPositionStays: false);
                g.GetComponent<InsufficientFundsWindow>().ShowWindow(type, necessaryFundsCount, onClickTransferButton, customText);  
            }
        }

        public static void ShowEquipmentWarningWindow(string text, NotificationViewCallback callback)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.CheckEquipmentViewParams(text, callback));
        }

        public static void ShowOldVersionWarningWindow(string text, NotificationViewCallback callback)
        {
            ShowNotificationWindowWithParameters(
                NotificationViewParams.OldVersionViewParams(text, callback));
        }

        public static GameObject ShowWindowSimple(string windowName)
        {
            // Only the prefab path is set; the other fields keep their defaults, so animated is
            // true, callback is null and type is the enum's default value.
            return ShowNotificationWindowWithParameters(new NotificationViewParams() { windowResourceName = windowName });
        }

        public static GameObject ShowNotificationWindowWithParameters(NotificationViewParams parameters)
        {
            if (!IsInitialized())
            {
                return null;
            }

            // The prefab is loaded on every call; a wrong path yields null, and the call logs an
            // error and returns null without creating anything.
            GameObject window = Resources.Load<GameObject>(parameters.windowResourceName);

            if (window == null)
            {
                Debug.LogError("Can't load prefab resource for NotificationViewManager!");
                return null;
            }

            // When MatchingUIController reports its parent canvas enabled, windows go under its
            // custom parent; otherwise they go under this instance's panel. The null-conditional
            // matters because Instance can be null while redirected, as IsInitialized allows.
            var parent = MatchingUIController.ParentCanvasEnabled ? MatchingUIController.CustomNotificationsParent : Instance?.notificationsPanel;
            if (parent == null)
            {
                Debug.LogError("Target notifications panel is null!");
                return null;
            }

            // result is the object AddChild returns for the prefab under parent; the rest of the
            // method works on it.
            var result = parent.AddChild(window);

            NotificationViewHandler notificationHandler = result.GetComponent<NotificationViewHandler>();
            // Windows whose root has no NotificationViewHandler are still created and returned,
            // but this method does not initialise, track or show them.
            if (notificationHandler != null)
            {
                notificationHandler.InitializeWithParameters(parameters);
                // Subscribing CloseNotification lets the handler be removed and destroyed through
                // this manager when it closes; the list entry added next is required for that,
                // since CloseNotification ignores handlers it does not hold.
                notificationHandler.onCloseHandler += new OnNotificationHandlerClose(CloseNotification);
                notificationViewList.Add(notificationHandler);
                // Anchors are stretched after the handler is initialised and before Show is
                // called.
                result.SetStretchAnchors();
                notificationHandler.Show();
            }

            return result;
        }

        /// <summary>
        /// Does nothing for handlers not in the list, so a second close of the same handler, or a
        /// close from an untracked window, changes nothing.
        /// </summary>
        public static void CloseNotification(NotificationViewHandler handler)
        {
            if (!IsInitialized())
            {
                return;
            }

            if (notificationViewList.Contains(handler))
            {
                notificationViewList.Remove(handler);
                GameObject.Destroy(handler.gameObject);
            }
        }

        /// <summary>
        /// True when the instance exists, or when it is missing but the redirect canvas is enabled;
        /// otherwise false, with an error logged. Every Show method that checks it and
        /// CloseNotification return early on false.
        /// </summary>
        private static bool IsInitialized()
        {
            if (NotificationViewManager.Instance == null)
            {
                if (MatchingUIController.ParentCanvasEnabled)
                {
                    //If this NVC running on custom canvas then instance is null. It affects notification handler after ok check. HandleAction() called 
                    //and shows next notification if have and wait that this window will be closed. But it never been closed. So i force it closed.
                    Debug.Log($"Notification was redirected on another canvas.");
                    return true;
                }
                Debug.LogError("Notification View Manager isn't initialized!");
                return false;
            }

            return true;
        }
    }
}
