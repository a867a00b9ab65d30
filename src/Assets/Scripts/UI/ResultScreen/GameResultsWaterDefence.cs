/*
 * Adds a rich-text summary to the water defence result screen after the base Show. On a draw it
 * shows only the draw message. Otherwise it names the losing side in that side's team colour, says
 * that side lost all its water, and ends with a won or lost line in the local player's team
 * colour.
 */
using Core;
using Core.GameLogic.SessionFinisher;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen {
    public class GameResultsWaterDefence : GameResultsBase {
        [SerializeField] private Text infoText;
        [SerializeField] private string colorT0;
        [SerializeField] private string colorT1;
        [SerializeField] private string endingColor;

        public override void Show() {
            base.Show();
            ShowText();
        }

        private void ShowText() {
            // Without a text field nothing is built.
            if (infoText == null) {
                return;
            }

            string toInfo = "";

            var localFinishGameData = SharedSingletons.Game.ModeData.SessionFinisher.GetLocalFinishGameData();
            // Without local finish data the player is treated as Team0.
            var playerTeam = localFinishGameData == null ? Team.Team0 : localFinishGameData.Team;
            if (SharedSingletons.Game.ModeData.SessionFinisher.GetVictoryState ==
                VictoryState.GameDrawed) {
                toInfo = Localization.Get("ingame_draw_message", true);
            } else {
                // The losing side is named first: the player's own team when they lost, otherwise
                // the enemy team.
                if (!SharedSingletons.Game.ModeData.SessionFinisher.IsPlayerNotLoose) {
                    toInfo += "<color=" + (playerTeam.Equals(Team.Team0) ? colorT0 : colorT1) + ">";
                    toInfo += Localization.Get("finish_board_your_team", true);
                    toInfo += "</color>\n";
                }
                else {
                    // The enemy line uses the opposite team's colour, so a Team1 player sees
                    // colorT0 here and colorT1 on the won line below.
                    toInfo += "<color=" + (playerTeam.Equals(Team.Team1) ? colorT0 : colorT1) + ">";
                    toInfo += Localization.Get("finish_board_enemy_team", true);
                    toInfo += "</color>\n";
                }

                toInfo += Localization.Get("finish_board_lost_all_water", true) + "\n";

                toInfo += "<color=" + (playerTeam.Equals(Team.Team0) ? colorT0 : colorT1) + ">";

                if (SharedSingletons.Game.ModeData.SessionFinisher.IsPlayerNotLoose) {
                    toInfo += Localization.Get("finish_board_you_won", true);
                }
                else {
                    toInfo += Localization.Get("finish_board_you_lost", true);
                }

                toInfo += "</color>";
            }

            infoText.text = toInfo;
        }
    }
}
