/*
 * On Start, writes how many loss modifiers each team's water has gathered in the water defence
 * mode into two text fields. An exception raised while reading the mode data is caught and logged,
 * not passed on.
 */
using Core;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.GameModes;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultsMissedUnitsHandler : MonoBehaviour
    {
        [SerializeField]
        private Text team0Counter;
        [SerializeField]
        private Text team1Counter;

        void Start()
        {
            Show();
        }

        private void Show()
        {
            try
            {
                var wd = SharedSingletons.Game.ModeData;
                if (wd != null)
                {
                    // When the mode is not WaterDefenceMode, this cast throws and control jumps to
                    // the catch block.
                    var wd1 = (WaterDefenceMode)wd;
                    if (wd1 != null)
                    {
                        team0Counter.text = wd1.WaterTicksController.TeamWaters[Team.Team0].LossModificators.Count.ToString();
                        team1Counter.text = wd1.WaterTicksController.TeamWaters[Team.Team1].LossModificators.Count.ToString();
                    }
                }
            }
            catch
            {
                // If team 0's text was set before a failure, it keeps its new value.
                Debug.LogError("Bydlocode detected notification");
            }
        }
    }
}
