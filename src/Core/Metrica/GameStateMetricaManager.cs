/*
 * Sends a battle-finish metric when the player leaves a battle. Game code stores the battle's
 * values in the static BattleResult through SetBattleFinishResult. This component watches
 * GameState changes. On a move from InGame to InMenu, or when the app quits while InGame, it calls
 * ReportMetricBattleFinish, which sends the stored values through Metrica and then clears them.
 */
using UnityEngine;

namespace Core.Metrica
{
	public class GameStateMetricaManager : MonoBehaviour
	{
		public GameState.State CurrentState;
		public GameState.State PreState;

		public static BattleFinishResult BattleResult;

		public static bool IsLeaveButton;

		public void Awake()
		{
			// Paired with the unsubscribe in OnDestroy so the static event keeps no handler of a
			// destroyed object.
			GameState.onStateChanged += OnStateChange;
		}

		public void OnDestroy()
		{
			GameState.onStateChanged -= OnStateChange;
		}

		public void OnStateChange(GameState.State state)
		{
			// The previous state is kept only so the InGame to InMenu move can be detected.
			PreState = CurrentState;
			CurrentState = state;

			if (CurrentState == GameState.State.InMenu &&
				PreState == GameState.State.InGame)
			{
				ReportMetricBattleFinish("Дисконнект");
			}
		}

		public static void SetBattleFinishResult(string battleId, string playerResult, int duration, string hero,
			int damage, int kills, int deaths, string gameMode, string finishReason, string endType, int placeInTeam,
			int xpReward, int softRaward)
		{
			BattleResult.BattleId = battleId;
			BattleResult.PlayerResult = playerResult;
			BattleResult.Duration = duration;
			BattleResult.Hero = hero;

			BattleResult.Damage = damage;
			BattleResult.Kills = kills;
			BattleResult.Deaths = deaths;
			BattleResult.GameMode = gameMode;
			BattleResult.FinishReason = finishReason;
			BattleResult.EndType = endType;
			BattleResult.PlaceInTeam = placeInTeam;
			BattleResult.XpReward = xpReward;
			BattleResult.SoftRaward = softRaward;
		}

		public static void ClearAll()
		{
			SetBattleFinishResult("", "", 0, "", 0, 0, 0, "", "", "", 0, 0, 0);
			IsLeaveButton = false;
		}

		public static void ReportMetricBattleFinish(string finishReason)
		{
			// Отправляем эвент только когда действительно что то возможно произошло.
			if (string.IsNullOrEmpty(BattleResult.BattleId)) return;

			// A pressed leave button replaces whatever reason the caller passed.
			BattleResult.FinishReason = IsLeaveButton ? "ЛивПоКнопке" : finishReason;

			Metrica.ReportEventBattleFinish(BattleResult.BattleId, BattleResult.PlayerResult, BattleResult.Duration, BattleResult.Hero,
				BattleResult.Damage, BattleResult.Kills, BattleResult.Deaths, BattleResult.GameMode, BattleResult.FinishReason,
				BattleResult.EndType, BattleResult.PlaceInTeam, BattleResult.XpReward, BattleResult.SoftRaward);


			// Clearing empties BattleId, so a later state change or quit returns early and does
			// not report the same battle twice.
			ClearAll();
		}

		private void OnApplicationQuit()
		{
			if (CurrentState == GameState.State.InGame)
			{
				ReportMetricBattleFinish("ЗакрылПриложение");
			}
		}
	}
}
