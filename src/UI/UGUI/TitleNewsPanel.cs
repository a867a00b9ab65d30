/*
 * Rebuilds the list of title news each time the panel is enabled, then marks the news as read. The
 * units from the previous build are destroyed first, and entries titled "TourneyNotification" are
 * left out.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class TitleNewsPanel : MonoBehaviour
    {
        public GameObject nesContainer;
        public GameObject newsPrefab;
        
        void OnEnable()
        {
            ShowNews();
        }
        
        protected List<TitleNewsUnit> newsUnits = new List<TitleNewsUnit>();
        
        void ShowNews()
        {
            foreach (var _unit in newsUnits)
            {
                // Unity's Destroy is deferred to the end of the frame, but the list is cleared at
                // once, so old units are no longer tracked.
                Destroy(_unit.gameObject);
            }
            newsUnits.Clear();
  
            var titleNews = PlayFabTitleNewsCtrl.titleNews;
            
            foreach (var _News_ in titleNews)
            {
                if (_News_.Title == "TourneyNotification")
                    continue;
                
                TitleNewsUnit _unit_ = UIHelper.AddChild(nesContainer, newsPrefab).GetComponent<TitleNewsUnit>();
                newsUnits.Add(_unit_);

                _unit_.SetNews(_News_.Title, _News_.Body);
            }

            // News is marked as read after every rebuild, even when every entry was skipped.
            PlayFabTitleNewsCtrl.SetNewsAsReaded();
        }
    }
}
