/*
 * Runs a leave countdown and refreshes player frames on every frame while the panel is active.
 * Reset hides the leave button, shows the time label and reloads the countdown from timeForLeave;
 * Start calls it once. Update then counts down and passes framesCtrl.UpdatePlayers a call each
 * frame. OnLeaveBtn hands control to ClientController.ExitToMenu.
 */
using Assets.Scripts.UI.ResultScreen;
using static Core.Client;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.LoadingScreen
{
	public class UIDisconnectionPanel : MonoBehaviour
	{
		/// <summary>
		/// Countdown length in seconds; Reset copies it into _remainingTimeForLeave.
		/// </summary>
		public float timeForLeave = 60.0f;
		public Text timeLabel;
		public Button leaveButton;
		public UIPlayerPreviewFramesCtrl framesCtrl;
        public GameObject disconectionText;
		
		/// <summary>
		/// Reset in Start overwrites this initial value with timeForLeave.
		/// </summary>
		private float _remainingTimeForLeave = 60.0f;

		[UsedImplicitly]
		private void Start()
		{
			Reset();
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			Core.Debug.LogError("REMOVEDDD");
		}

		[UsedImplicitly]
		private void Update()
		{
			// Unscaled time keeps the countdown running even when Time.timeScale is 0, and the
			// clamp stops it at zero instead of going negative.
			_remainingTimeForLeave = Mathf.Clamp(_remainingTimeForLeave - Time.unscaledDeltaTime, 0f, float.MaxValue);

			if (timeLabel != null)
			{
				// The cast truncates, so 59.7 seconds shows as "59".
				timeLabel.text = ((int)_remainingTimeForLeave).ToString();
			}

			if (_remainingTimeForLeave <= 0f && leaveButton != null)
			{
                Core.Debug.LogError("REMOVEDDD");
			}
			
			framesCtrl.UpdatePlayers();
		}

		public void Reset()
		{
			if (leaveButton != null)
			{
				leaveButton.gameObject.SetActive(false);
			}

			if (timeLabel != null)
			{
				timeLabel.gameObject.SetActive(true);
			}

			_remainingTimeForLeave = timeForLeave;
		}

		[UsedImplicitly]
		public void OnLeaveBtn()
		{
			ClientController.ExitToMenu();
		}
	}
}
