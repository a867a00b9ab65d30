/*
 * Rebuilds the streamer list every time this object is enabled. The panel is hidden when no valid
 * stream exists; otherwise the grid is refilled with one row per streamer whose end date has not
 * passed.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class StreamersShower : MonoBehaviour
    {
        public GameObject streamersGrid;
        public GameObject streamerPrefab;
        public GameObject panelObject;

        private void OnEnable()
        {
            ShowStreamers();
        }

        public void ShowStreamers()
        {
            if (PlayFabTitleNewsCtrl.HasSomeValidStream() == true)
            {
                // panelObject is optional, and the grid is rebuilt only when a valid stream
                // exists.
                if (panelObject != null)
                {
                    panelObject.SetActive(true);
                }
            }
            else
            {
                if (panelObject != null)
                {
                    panelObject.SetActive(false);
                }
                return;
            }
            streamersGrid.DestroyAllChilds();
            foreach (PlayFabTitleNewsCtrl.Streamer streamerData in PlayFabTitleNewsCtrl.streamers)
            {
                // A streamer is kept while its end date is at or after server time, so the device
                // clock does not affect which rows appear.
                if ((streamerData.endDate - PlayFabCtrl.ServerTime).TotalSeconds >= 0)
                {
                    GameObject streamerObject = UIHelper.AddChild(streamersGrid, streamerPrefab);
                    streamerObject.GetComponent<StreamerUIHandler>().SetStreamer(streamerData);
                }
            }
            // Rows are reordered by SortChilds once all of them are added.
            streamersGrid.SortChilds();
        }
    }
}
