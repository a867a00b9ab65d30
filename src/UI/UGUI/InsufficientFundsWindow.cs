using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Tells how much is missing; the transfer button runs the given action (e.g. buy the missing
    /// parts) and closes the window. customText, when given, replaces the standard message.
    /// </summary>
    public class InsufficientFundsWindow : MonoBehaviour
    {
        [SerializeField] private Text messageText;

        private Action onTransfer;

        public void ShowWindow(InsufficientFundsWindowType type, int necessaryFundsCount, Action onClickTransferButton, string customText)
        {
            onTransfer = onClickTransferButton;
            if (messageText != null)
            {
                messageText.text = !string.IsNullOrEmpty(customText)
                    ? customText
                    : string.Format(Localization.Get(type == InsufficientFundsWindowType.Details
                        ? "insufficient_funds_details_message"
                        : "insufficient_funds_money_message", true), necessaryFundsCount);
            }
            gameObject.SetActive(true);
        }

        public void OnTransferButton()
        {
            var action = onTransfer;
            Close();
            action?.Invoke();
        }

        public void OnCloseButton()
        {
            Close();
        }

        private void Close()
        {
            onTransfer = null;
            Destroy(gameObject);
        }
    }
}
