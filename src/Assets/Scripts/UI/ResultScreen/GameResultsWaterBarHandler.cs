/*
 * Shows both teams' remaining water at the end of a water defence match, and expects ModeData to
 * be a WaterDefenceMode. It colours the local player's bar with their team colour and the enemy's
 * bar with the other colour, and writes both counts. After half a second it drains each bar from
 * full to 0.4 if that team still has water, or to empty if not.
 */
using System.Collections;
using Core;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameModes.WaterDefence;
using Core.GameLogic.SessionFinisher;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen {
    public class GameResultsWaterBarHandler : MonoBehaviour {
        [SerializeField] private Color t0Color;
        [SerializeField] private Color t1Color;
        [SerializeField] private Text playerCounter;
        [SerializeField] private Text enemyCounter;
        [SerializeField] private Image playerBar;
        [SerializeField] private Image enemyBar;

        private void OnEnable() {
            StartCoroutine(Show());
        }

        private IEnumerator Show() {
            var localFinishGameData = SharedSingletons.Game.ModeData.SessionFinisher.GetLocalFinishGameData();
            // Without local finish data the player is treated as Team0.
            var playerTeam = localFinishGameData == null ? Team.Team0 : localFinishGameData.Team;
            var gameMode = SharedSingletons.Game.ModeData as WaterDefenceMode;
            var waterTickController = gameMode.WaterTicksController;

            playerBar.color = playerTeam == Team.Team0 ? t0Color : t1Color;
            enemyBar.color = playerTeam == Team.Team0 ? t1Color : t0Color;

            int playerWaterCount = waterTickController.TeamWaters[playerTeam].WaterCount;
            int enemyWaterCount = waterTickController.TeamWaters[playerTeam == Team.Team0 ? Team.Team1 : Team.Team0]
                .WaterCount;

            // Negative counts display as 0, while the fill targets below test the raw counts.
            playerCounter.text = Mathf.Clamp(playerWaterCount, 0, int.MaxValue).ToString();
            enemyCounter.text = Mathf.Clamp(enemyWaterCount, 0, int.MaxValue).ToString();

            playerBar.fillAmount = 1f;
            enemyBar.fillAmount = 1f;

            float targetPlayerAmount = playerWaterCount > 0 ? 0.4f : 0f;
            float targetEnemyAmount = enemyWaterCount > 0 ? 0.4f : 0f;

            yield return new WaitForSecondsRealtime(0.5f);

            float scale = 0f;
            // Progress grows by unscaled frame time, so the drain takes about one second whatever
            // the time scale. Clamp01 makes the last frame land exactly on the target: for
            // example, a scale of 0.98 plus a 0.03 frame gives 1.
            while (scale < 1f) {
                scale = Mathf.Clamp01(scale + Time.unscaledDeltaTime);
                playerBar.fillAmount = Mathf.Lerp(1f, targetPlayerAmount, scale);
                enemyBar.fillAmount = Mathf.Lerp(1f, targetEnemyAmount, scale);
                yield return null;
            }
        }
    }
}
