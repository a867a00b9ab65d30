/*
 * A reusable modal window. ShowWindow activates it, brings it to the front, picks the button set
 * from WindowType, sets the text and stores a callback. Yes and cancel report true or false and
 * then hide; OK hides without calling back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UILinkNotificationWindow : MonoBehaviour
	{
		Action<bool> onConfirmAction;
			
		public Text label;
		public GameObject confirmButton;
		public GameObject declineButton;
		public GameObject okButton;
		public GameObject closeButton;

		public enum WindowType
		{
			ConfirmAction, Notification, Error
		}

		public void ShowWindow(WindowType type, string message, Action<bool> onConfirm = null)
		{
			gameObject.SetActive(true);
			// Being the last sibling makes it draw above its siblings.
			GetComponent<RectTransform>()?.SetAsLastSibling();
			AdjustUIWindowType(type);
			label.text = message;
			// Replaces any earlier callback; with null, the buttons only close the window.
			onConfirmAction = onConfirm;
		}

		public void OnClickYes()
		{
			// The callback runs before the window hides, so a ShowWindow call made inside it is
			// hidden right afterwards.
			onConfirmAction?.Invoke(true);
			gameObject.SetActive(false);
		}

		public void OnClickCancel()
		{
			onConfirmAction?.Invoke(false);
			gameObject.SetActive(false);
		}

		public void OnClickOK()
		{
			gameObject.SetActive(false);
		}

		void AdjustUIWindowType(WindowType windowType)
		{
			switch (windowType)
			{
				// An unhandled type leaves the buttons as the previous show set them.
				default:
					break;
				case WindowType.ConfirmAction:
					confirmButton.SetActive(true);
					declineButton.SetActive(true);
					okButton.SetActive(false);
					closeButton.SetActive(true);
					break;
				case WindowType.Notification:
					confirmButton.SetActive(false);
					declineButton.SetActive(false);
					okButton.SetActive(true);
					closeButton.SetActive(false);
					break;
				case WindowType.Error:
					confirmButton.SetActive(false);
					declineButton.SetActive(false);
					okButton.SetActive(false);
					closeButton.SetActive(true);
					break;
			}
		}
	}
}
