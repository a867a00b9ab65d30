/*
 * Shows one streamer's name and opens the stored stream link when its button is clicked.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class StreamerUIHandler : MonoBehaviour
    {
        private string _streamUrl = "";
        public Text nameLabel;

        public void SetStreamer(PlayFabTitleNewsCtrl.Streamer streamer)
        {
            nameLabel.text = streamer.name;
            _streamUrl = streamer.url;
        }

        public void OnClickButton()
        {
            // An unset or empty link, including before SetStreamer is called, makes the click do
            // nothing.
            if (string.IsNullOrEmpty(_streamUrl))
            {
                return;
            }
            Application.OpenURL(_streamUrl);
        }
    }
}
