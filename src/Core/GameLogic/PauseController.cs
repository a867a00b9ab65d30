/*
 * Sends pause and unpause requests to the server. RequestPauseSmart runs a named coroutine that
 * resends the request every half second until TimeController's Paused state matches the wanted
 * value. It stops early if a menu state becomes active or the client may not send requests.
 * Requests are allowed only in custom games, and only when the client is not in a match group.
 */
using System.Collections;
using Core.Network.UnityNetworkMessages;
using UnityEngine;

namespace Core.GameLogic
{
	public class PauseController
	{
		private const float AUTO_PAUSE_OFF_TIME = 60;
		private const string COROUTINE_NAME = "pauseRcor";
		
		public void RequestPauseSmart(bool value)
		{
			SharedSingletons.CoroutinesController.StartSingletonCoroutine(COROUTINE_NAME, RequestPauseCoroutine(value));
		}

		private IEnumerator RequestPauseCoroutine(bool value)
		{
			if (!ClientCanSendPauseRequest())
			{
				Debug.Log($"Client now cant send pause requests. value: {value}");
				yield break;
			}
			// If the game, mode data or time controller is missing, the comparison is never equal,
			// so the coroutine keeps retrying until they exist.
			while (SharedSingletons.Game?.ModeData?.TimeController?.Paused != value)
			{
				if (GameState.AnyMenuState())
				{
					Debug.Log($"Skip pause requests! value: {value}");
					yield break;
				}
				
				RequestPause(value);
				// Real-time wait, because pausing sets Time.timeScale to 0 and a scaled wait would
				// never finish.
				yield return new WaitForSecondsRealtime(0.5f);
			}
		}

		public bool ClientCanSendPauseRequest()
		{
			if (Client.MatchGroupController?.IsInGroup ?? false) return false;
			return SharedSingletons.NetworkController?.MatchmakingController?.ExpectedMatchData.IsCustomGame ?? false;
		}

		public void RequestPause(bool value)
		{
			// Skips sending when the current state already matches, which also ends the retry
			// loop's useful work.
			if (SharedSingletons.Game?.ModeData?.TimeController?.Paused == value)
			{
				return;
			}

			if (!ClientCanSendPauseRequest())
			{
				Debug.Log($"Client now cant send pause requests(2). value: {value}");
				return;
			}
			
			if (SharedSingletons.NetworkController?.ConnectionController?.CurrentConnection == null)
			{
				Debug.LogError("Can't send pause message for null connection");
				return;
			}

			var msg = new PauseRequestMessage
			{
				PauseValue = value
			};

			SharedSingletons.NetworkController.ConnectionController.CurrentConnection.Send(120, msg);
		}
	}
}
