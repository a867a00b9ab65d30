/*
 * Shows a password-recovery form prefilled with an email, sends the recovery request and reports
 * the outcome in an info window. It closes itself only when the request succeeds.
 */
using UnityEngine;
using UnityEngine.UI;

using SolleTia.BackEnd;

namespace UI.UGUI 
{
    public class RecoveryEmailWindow : MonoBehaviour 
	{
		[SerializeField]
		public InputField emailInput;
		[SerializeField]
		public Button sendButton;
		[SerializeField]
		public GameObject progressSprite;

		public void InitWithEmail(string email) 
		{
			emailInput.text = email;
			gameObject.SetActive(true);
		}

		public void OnEnable()
		{
			progressSprite.SetActive(false);
			sendButton.interactable = true;
		}

		public void OnPressSend()
		{
			sendButton.interactable = false;
			progressSprite.SetActive(true);
			// The send button stays disabled until the callback runs, which blocks repeat
			// requests. The message depends only on result, and a failure leaves the window open
			// for another try.
			PlayFabAccountCtrl.SendRecoverPasswordRequest(emailInput.text, (bool result, string errorMessage, bool ignoreProcessError) => 
			{
			    sendButton.interactable = true;
			    progressSprite.SetActive(false);
				NotificationViewManager.ShowInfoWindow(result ? Localization.Get("login_recovery_email_success_message", true) : Localization.Get("login_recovery_email_failed_message", true), null, null);

				if (result) 
				{
					gameObject.SetActive(false);
				}
            });
		}

		public void OnPressCancel()
		{
			gameObject.SetActive(false);
		}
	}
}
