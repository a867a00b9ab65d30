/*
 * Displays one notification and answers it once. InitializeWithParameters fills the labels and
 * keeps the parameters that the buttons read later. Show re-arms the window so it can be reused.
 * Close lets only the first answer through.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// One notification window: title, text and button label from its parameters. OK answers the
    /// callback with true, Cancel (and a tap on the background where allowed) with false; either
    /// closes the window through onCloseHandler.
    /// </summary>
    public class NotificationViewHandler : MonoBehaviour
    {
        [SerializeField] private Text titleLabel;
        [SerializeField] private Text textLabel;
        [SerializeField] private Text okButtonLabel;
        [SerializeField] private GameObject cancelButton;

        public OnNotificationHandlerClose onCloseHandler;

        private NotificationViewParams parameters;
        /// <summary>
        /// Set by the first answer and cleared by Show, so a double tap, or a button plus a
        /// background tap, reaches the callback once.
        /// </summary>
        private bool closed;

        public void InitializeWithParameters(NotificationViewParams viewParams)
        {
            parameters = viewParams;
            if (titleLabel != null)
            {
                // A null title or text shows as an empty label.
                titleLabel.text = viewParams.title ?? string.Empty;
            }
            if (textLabel != null)
            {
                textLabel.text = viewParams.text ?? string.Empty;
            }
            // Without okButtonText the label keeps the wording it already has.
            if (okButtonLabel != null && viewParams.okButtonText != null)
            {
                okButtonLabel.text = viewParams.okButtonText;
            }
            if (cancelButton != null)
            {
                // Cancel shows only for YesNoActionView and is hidden for every other type.
                cancelButton.SetActive(viewParams.type == NotificationViewType.YesNoActionView);
            }
        }

        public void Show()
        {
            closed = false;
            gameObject.SetActive(true);
        }

        public void OnOkButton()
        {
            Close(true);
        }

        public void OnCancelButton()
        {
            Close(false);
        }

        public void OnBackgroundTap()
        {
            // Does nothing until parameters are set, or when the window does not allow closing by
            // a background tap.
            if (parameters != null && parameters.closeByTapBackground)
            {
                Close(false);
            }
        }

        private void Close(bool result)
        {
            if (closed)
            {
                return;
            }
            closed = true;
            // The callback gets the answer before onCloseHandler takes the window.
            parameters?.callback?.Invoke(result);
            onCloseHandler?.Invoke(this);
        }
    }
}
