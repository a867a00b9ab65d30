using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.RoadMap
{
    /// <summary>
    /// The level road map opened from the lobby. It registers itself as the road map panel on the
    /// window stack, and its scroll position is kept between openings.
    /// </summary>
    public class RoadMapFrontendPanel : MonoBehaviour
    {
        [SerializeField] private ScrollRect scrollRect;

        /// <summary>
        /// Static, since the lobby makes a new road map instance for every opening.
        /// </summary>
        private static float savedHorizontalPosition;
        private static float savedVerticalPosition;
        private static bool hasSavedPosition;

        public void Show()
        {
            WindowManager.FakePushPanel(PanelType.RoadmapPanel);
            ShowPanel(true);
        }

        /// <summary>
        /// Hiding keeps the scroll position for RestoreScrollPosition.
        /// </summary>
        public void ShowPanel(bool show)
        {
            if (!show)
            {
                savedHorizontalPosition = scrollRect.horizontalNormalizedPosition;
                savedVerticalPosition = scrollRect.verticalNormalizedPosition;
                hasSavedPosition = true;
            }

            gameObject.SetActive(show);
        }

        /// <summary>
        /// Takes the road map off the window stack and has the lobby close it.
        /// </summary>
        public void OnPressBackButton()
        {
            WindowManager.FakePopPanel(PanelType.RoadmapPanel);
            WindowManager.GetWindow<MatchGamePanel>()?.CloseRoadMapPanel();
        }

        /// <summary>
        /// Nothing happens before the first hiding has saved a position.
        /// </summary>
        public void RestoreScrollPosition()
        {
            if (!hasSavedPosition)
            {
                return;
            }

            scrollRect.horizontalNormalizedPosition = savedHorizontalPosition;
            scrollRect.verticalNormalizedPosition = savedVerticalPosition;
        }
    }
}
