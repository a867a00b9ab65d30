/*
 * Extension methods that set a horizontal ScrollRect's normalized position so that a given child
 * index comes into view. Both assume that all children of the content are the same width. They
 * derive the child width from the content width and the child count, and map the normalized
 * position linearly onto the index of the first visible child. The scroll is left unchanged when
 * the content fits inside the viewport.
 */
using Core;

using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI.Helpers
{
    public static class ScrollExtensions
    {
        public static void ScrollToChildIndexWithBounds(this ScrollRect scroll, int toIndex)
        {
            if (scroll == null || scroll.viewport == null || scroll.content == null)
            {
                Debug.LogErrorUI($"Can't ScrollToIndexWithBounds for null elements!");
                return;
            }

            if(scroll.content.childCount == 0)
            {
                return;
            }

            // Layout sizes may not be computed yet, so the scroll, content and viewport are
            // rebuilt once. The width check is then repeated before the method gives up.
            if(scroll.content.rect.width <= scroll.viewport.rect.width)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.GetComponent<RectTransform>());
                LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.content);
                LayoutRebuilder.ForceRebuildLayoutImmediate(scroll.viewport);

                if (scroll.content.rect.width <= scroll.viewport.rect.width)
                {
                    return;
                }
            }

            // visibleChildCount can be fractional, and skippedPartOfContent is how many child
            // widths the full scroll range covers.
            var childSize = scroll.content.rect.width / scroll.content.childCount;
            var visibleChildCount = scroll.viewport.rect.width / childSize;

            var skippedPartOfContent = scroll.content.childCount - visibleChildCount;

            // The first and last visible indices at the current position. Example: 10 children in
            // 1000 px content with a 300 px viewport gives 3 visible and 7 skipped. At 0.5 the
            // view shows indices 3.5 to 5.5.
            var viewFirstChildIndex = 0 + skippedPartOfContent * scroll.horizontalNormalizedPosition;
            var viewLastChildIndex = visibleChildCount - 1 + skippedPartOfContent * scroll.horizontalNormalizedPosition;

            // In the same example, toIndex 8 gives (8 + 1 - 3) / 7 ≈ 0.857, so 8 becomes the last
            // visible child. toIndex 2 gives 2 / 7, so 2 becomes the first.
            if (toIndex > viewLastChildIndex)
            {
                var toIndexForScroll = toIndex + 1 - visibleChildCount;
                scroll.horizontalNormalizedPosition = Mathf.Clamp01(toIndexForScroll / skippedPartOfContent);
            }

            if (toIndex < viewFirstChildIndex)
            {
                scroll.horizontalNormalizedPosition = Mathf.Clamp01(toIndex / skippedPartOfContent);
            }
        }

        public static void ScrollToCenterByIndexWithBounds(this ScrollRect scroll, int toIndex)
        {
            if (scroll == null || scroll.viewport == null || scroll.content == null)
            {
                Debug.LogErrorUI($"Can't ScrollToIndexWithBounds for null elements!");
                return;
            }

            if (scroll.content.childCount == 0 || scroll.content.rect.width <= scroll.viewport.rect.width)
            {
                return;
            }

            var childSize = scroll.content.rect.width / scroll.content.childCount;
            var visibleChildCount = scroll.viewport.rect.width / childSize;

            var skippedPartOfContent = scroll.content.childCount - visibleChildCount;

            var viewFirstChildIndex = 0 + skippedPartOfContent * scroll.horizontalNormalizedPosition;
            var viewLastChildIndex = visibleChildCount - 1 + skippedPartOfContent * scroll.horizontalNormalizedPosition;

            // The correction keeps the target away from the view edges. With 5 visible it is
            // floor(2.5) - 1 = 1; with 3 visible it is 0. Example: 10 children, 5 visible,
            // position 0. Index 4 exceeds 4 - 1, giving (4 + 1 + 1 - 5) / 5 = 0.2, so the view
            // shows 1 to 5.
            var childToCenterCorrection = Mathf.FloorToInt(visibleChildCount / 2f) - 1;

            if (toIndex > viewLastChildIndex - childToCenterCorrection)
            {
                var normalizedScrollPosition =
                    Mathf.Clamp(toIndex + childToCenterCorrection + 1 - visibleChildCount, 0f, Mathf.Infinity) /
                    skippedPartOfContent;

                scroll.horizontalNormalizedPosition = Mathf.Clamp01(normalizedScrollPosition);
            }

            if (toIndex < viewFirstChildIndex + childToCenterCorrection)
            {
                scroll.horizontalNormalizedPosition =
                    Mathf.Clamp01(
                        Mathf.Clamp((toIndex - childToCenterCorrection), 0f, Mathf.Infinity) /
                        skippedPartOfContent);
            }


        }
    }
}
