/*
 * Writes the total game time into this object's Text at Start, as whole minutes and zero-padded
 * seconds.
 */
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    [RequireComponent(typeof(Text))]
    public class GameResultsTimeHandler : MonoBehaviour
    {
        private void Start()
        {
            Show();
        }

        private void Show()
        {
            var time = SharedSingletons.Game.InGameTime.TotalGameTime;
            var minutes = Mathf.FloorToInt((float)time / 60f);
            // Example: a time of 125 gives minutes 2 and seconds 5, displayed as 2:05.
            var seconds = Mathf.FloorToInt((float)time - (minutes * 60));
            var display = minutes + ":" + seconds.ToString("00");
            GetComponent<Text>().text = display;
        }
    }
}
