using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// A horizontal scroll list that scrolls to a child by index, e.g. the one tapped.
    /// </summary>
    public class ScrollRectHorizontalWithScrollOnTapContent : ScrollRect
    {
        /// <summary>
        /// The first child is at position 0 and the last at 1.
        /// </summary>
        public void ScrollTo(int childIndex)
        {
            if (content == null || content.childCount <= 1)
            {
                horizontalNormalizedPosition = 0f;
                return;
            }
            horizontalNormalizedPosition = Mathf.Clamp01((float)childIndex / (content.childCount - 1));
        }
    }
}
