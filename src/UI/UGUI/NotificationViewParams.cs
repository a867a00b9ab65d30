/*
 * Builds the settings that ShowNotificationWindowWithParameters reads: which prefab to load,
 * texts, window type, animation, background-tap closing and the result callback. Every factory
 * starts from DefaultInfoViewParams, either directly or through OldInfoViewParams, and then
 * overwrites a few fields, so each result has an empty title and closeByTapBackground false. The
 * Default variants keep the animated default prefab, and the Old variants turn animation off and
 * switch to the old prefab. Custom windows start from the old settings and replace the prefab and,
 * for some of them, the type.
 */
namespace UI.UGUI
{
    public class NotificationViewParams
    {
        /// <summary>
        /// A path under a Resources folder; ShowNotificationWindowWithParameters passes it to
        /// Resources.Load.
        /// </summary>
        public string windowResourceName;
        public string title;
        public string text;
        public string okButtonText;
        public NotificationViewType type;
        /// <summary>
        /// Defaults to true even for a plain new NotificationViewParams, such as the one
        /// ShowWindowSimple creates.
        /// </summary>
        public bool animated = true;
        public bool closeByTapBackground;
        /// <summary>
        /// Reaches the window's handler through InitializeWithParameters; the info and error
        /// factories accept null here.
        /// </summary>
        public NotificationViewCallback callback;

        /// <summary>
        /// Base of every other factory: info type, default prefab, animated, no title, and a null
        /// button text unless one is given.
        /// </summary>
        public static NotificationViewParams DefaultInfoViewParams(string text, NotificationViewCallback callback = null, string buttonText = null)
        {
            return new NotificationViewParams()
            {
                windowResourceName = NotificationViewManager.DEFAULT_NOTIFICATION_VIEW_PREFAB_RESOURCE,
                title = string.Empty,
                text = text,
                okButtonText = buttonText,
                type = NotificationViewType.InfoNotificationView,
                animated = true,
                closeByTapBackground = false,
                callback = callback
            };
        }

        public static NotificationViewParams DefaultWarningViewParams(string text, NotificationViewCallback callback = null)
        {
            NotificationViewParams result = NotificationViewParams.DefaultInfoViewParams(text, callback);
            result.type = NotificationViewType.WarningNotificationView;
            return result;
        }

        public static NotificationViewParams DefaultErrorViewParams(string text, NotificationViewCallback callback = null)
        {
            NotificationViewParams result = NotificationViewParams.DefaultInfoViewParams(text, callback);
            result.type = NotificationViewType.ErrorNotificationView;
            return result;
        }

        public static NotificationViewParams DefaultActionViewParams(string text, NotificationViewCallback callback)
        {
            NotificationViewParams result = NotificationViewParams.DefaultInfoViewParams(text, callback);
            result.type = NotificationViewType.YesNoActionView;
            return result;
        }

        /// <summary>
        /// Same as the default info settings, but on the old prefab with animation off; all later
        /// factories build on this.
        /// </summary>
        public static NotificationViewParams OldInfoViewParams(string text, NotificationViewCallback callback = null, string buttonText = null)
        {
            NotificationViewParams result = NotificationViewParams.DefaultInfoViewParams(text, callback, buttonText);
            result.animated = false;
            result.windowResourceName = NotificationViewManager.OLD_NOTIFICATION_VIEW_PREFAB_RESOURCE;
            return result;
        }

        public static NotificationViewParams OldWarningViewParams(string text, NotificationViewCallback callback = null)
        {
            NotificationViewParams result = NotificationViewParams.OldInfoViewParams(text, callback);
            result.type = NotificationViewType.WarningNotificationView;
            return result;
        }

        public static NotificationViewParams OldErrorViewParams(string text, NotificationViewCallback callback = null)
        {
            NotificationViewParams result = NotificationViewParams.OldInfoViewParams(text, callback);
            result.type = NotificationViewType.ErrorNotificationView;
            return result;
        }

        public static NotificationViewParams OldActionViewParams(string text, NotificationViewCallback callback)
        {
            NotificationViewParams result = NotificationViewParams.OldInfoViewParams(text, callback);
            result.type = NotificationViewType.YesNoActionView;
            return result;
        }

        /// <summary>
        /// Starts from the old settings, so animation is off, then swaps in the guest logout prefab
        /// and makes it a yes/no window; no button text is passed down, so it stays null.
        /// </summary>
        public static NotificationViewParams GuestOnlyLogoutViewParams(string text, NotificationViewCallback callback)
        {
            NotificationViewParams result = NotificationViewParams.OldInfoViewParams(text, callback);
            result.windowResourceName = NotificationViewManager.GUEST_ONLY_LOGOUT_VIEW_PREFAB_RESOURCE;
            result.type = NotificationViewType.YesNoActionView;
            return result;
        }

        /// <summary>
        /// The only custom-window factory that forwards a button text; the type stays info.
        /// </summary>
        public static NotificationViewParams RedirectToLinkSettingsViewParams(string text, NotificationViewCallback callback, string buttonText = null)
        {
            NotificationViewParams result = NotificationViewParams.OldInfoViewParams(text, callback, buttonText);
            result.windowResourceName = NotificationViewManager.REDIRECT_LINK_SETTINGS_VIEW_PREFAB_RESOURCE;
            return result;
        }

        /// <summary>
        /// Keeps the info type and changes only the prefab.
        /// </summary>
        public static NotificationViewParams MoneyUnlockWarningViewParams(string text, NotificationViewCallback callback)
        {
            NotificationViewParams result = OldInfoViewParams(text, callback);
            result.windowResourceName = NotificationViewManager.MONEY_UNLOCK_WARNING_VIEW_PREFAB_RESOURCE;
            return result;
        }

        /// <summary>
        /// Yes/no type on the equipment warning prefab.
        /// </summary>
        public static NotificationViewParams CheckEquipmentViewParams(string text, NotificationViewCallback callback)
        {
            NotificationViewParams result = NotificationViewParams.OldInfoViewParams(text, callback);
            result.windowResourceName = NotificationViewManager.CHECK_EQUIPMENT_VIEW_PREFAB_RESOURCE;
            result.type = NotificationViewType.YesNoActionView;
            return result;
        }

        /// <summary>
        /// Warning type on the old-version prefab.
        /// </summary>
        public static NotificationViewParams OldVersionViewParams(string text, NotificationViewCallback callback)
        {
            NotificationViewParams result = NotificationViewParams.OldInfoViewParams(text, callback);
            result.windowResourceName = NotificationViewManager.OLD_VERSION_VIEW_PREFAB_RESOURCE;
            result.type = NotificationViewType.WarningNotificationView;
            return result;
        }
    }
}
