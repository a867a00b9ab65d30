using System.Collections.Generic;
using PlayFab;
using UI.UGUI;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Shared handling of the back end's error answers: onError logs the full report, and
    /// ParsePlayFabError gives the text shown to the player.
    /// </summary>
    public static class PlayFabErrorCtrl
    {
        public static void onError(PlayFabError error)
        {
            if (error == null)
                return;
            Core.Debug.LogErrorPlayFab(error.GenerateErrorReport());
        }

        public static void AddDebugMessage(string message)
        {
            Core.Debug.LogPlayFab(message);
        }

        /// <summary>
        /// The details of the failed fields when the error has any, else its message, else its
        /// code's name.
        /// </summary>
        public static string ParsePlayFabError(PlayFabError error)
        {
            if (error == null)
                return null;

            if (error.ErrorDetails != null && error.ErrorDetails.Count > 0)
            {
                var details = new List<string>();
                foreach (var detail in error.ErrorDetails.Values)
                    details.AddRange(detail);
                if (details.Count > 0)
                    return string.Join("\n", details);
            }

            return string.IsNullOrEmpty(error.ErrorMessage) ? error.Error.ToString() : error.ErrorMessage;
        }

        public static void TryShowErrorNotification(PlayFabError error)
        {
            if (error == null)
                return;
            NotificationViewManager.ShowErrorWindow(ParsePlayFabError(error));
        }
    }
}
