using UI.UGUI.Helpers;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// A horizontal scroll list whose children are brought into view by index (the list's arrow
    /// buttons and the selection both use it).
    /// </summary>
    public class ScrollRectHorizontalWithButtons : ScrollRect
    {
        public void ScrollToIndex(int index)
        {
            this.ScrollToChildIndexWithBounds(index);
        }

        public void ScrollToCenterByIndex(int index)
        {
            this.ScrollToCenterByIndexWithBounds(index);
        }
    }
}
