/*
 * Drives Time.timeScale from pause and game state. Paused sets 0; the finish board runs a
 * coroutine that slows time to 0; any other state restores 1. It re-evaluates on every GameState
 * change and whenever TimeController toggles its pause. Release unsubscribes, stops the slow-down
 * and restores 1.
 */
using System.Collections;
using UnityEngine;

namespace Core.GameLogic
{
	public class TimeScaleController
	{
		private const string FINISH_COROUTINE = "finTimeScale";

		public TimeScaleController()
		{
			Update();
			GameState.onStateChanged += ChangeGameState;
		}

		public void Release()
		{
			GameState.onStateChanged -= ChangeGameState;
			
			SharedSingletons.CoroutinesController.StopSingletonCoroutine(FINISH_COROUTINE);
			Time.timeScale = 1;
		}

		public void Update()
		{
			// Pause takes priority over the finish-board slow-down.
			if (SharedSingletons.Game?.ModeData?.TimeController?.Paused == true)
			{
				SharedSingletons.CoroutinesController.StopSingletonCoroutine(FINISH_COROUTINE);
				Time.timeScale = 0;
				return;
			}

			if (GameState.IsFinishBoardState())
			{
				SharedSingletons.CoroutinesController.StartSingletonCoroutine(FINISH_COROUTINE, FinishGameCoroutine());
			}
			else
			{
				SharedSingletons.CoroutinesController.StopSingletonCoroutine(FINISH_COROUTINE);
				Time.timeScale = 1;
			}
		}

		private void ChangeGameState(GameState.State newState)
		{
			Update();
		}

		private IEnumerator FinishGameCoroutine()
		{
			while (Time.timeScale > float.Epsilon)
			{
				// Uses unscaled time so the slow-down is not slowed by itself. At 0.5 per real
				// second, a scale of 1 reaches 0 in about 2 seconds, and Clamp01 lands exactly on
				// 0, which ends the loop.
				Time.timeScale = Mathf.Clamp01(Time.timeScale - Time.unscaledDeltaTime * 0.5f);
				
				yield return null;
			}
		}
	}
}
