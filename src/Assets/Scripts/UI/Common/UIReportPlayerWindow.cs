using System;
using Core.GameLogic.Data;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UI.UGUI;

namespace Assets.Scripts.UI.Common
{
    /// <summary>
    /// The report/like window of the battle results for one player. It tells its caller, on close,
    /// whether a report was sent.
    /// </summary>
    public class UIReportPlayerWindow : ReportPlayerWindow
    {
        private Action<bool> onClosed;

        /// <summary>
        /// With alreadySent the options are shown but nothing can be sent again.
        /// </summary>
        public void InitReportWindow(InGameUser inGameUser, bool isReport, PlayFabFriendsCtrl.ReportType type, bool alreadySent, Action<bool> closeCallback)
        {
            InitReportWindow(inGameUser?.InGameUserModel?.UserName, isReport, type);
            sendButton.gameObject.SetActive(!alreadySent);
            onClosed = closeCallback;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Sends as the base window does; the window stays open, and no result is given, while no
        /// option is ticked.
        /// </summary>
        [UsedImplicitly]
        public void OnPressSendButton()
        {
            OnPressReportPlayerButton();

            if (!gameObject.activeSelf)
            {
                Close(true);
            }
        }

        [UsedImplicitly]
        public void OnPressCloseButton()
        {
            OnTapBackground();
            Close(false);
        }

        private void Close(bool withResult)
        {
            var callback = onClosed;
            onClosed = null;
            callback?.Invoke(withResult);
        }
    }
}
