/*
 * Decides whether a UI element's rectangle overlaps the canvas rectangle, which the status bars
 * use to hide themselves off screen. The constructor fixes the content size once and puts the
 * canvas box at the origin. Each TestAABB call moves the content box to the given position,
 * re-reads the canvas size so that resizes count, and runs a 2D overlap test.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars
{
    public class ContentAABBHelper
    {
        private RectTransform canvas;
        private Bounds       contentBounds;
        private Bounds       canvasBounds;

        public ContentAABBHelper(RectTransform canvas, RectTransform content, bool includeChildrenBounds = false)
        {
            this.canvas = canvas;
            contentBounds = CalculateContentBounds(content, includeChildrenBounds);
            // Centred at the origin, so positions passed to TestAABB are read relative to the
            // canvas centre.
            canvasBounds = new Bounds(Vector3.zero, canvas.sizeDelta);
        }

        public bool TestAABB(Vector3 position)
        {
            contentBounds.center = position;
            canvasBounds.size = canvas.sizeDelta;
            return IsBoundsIntersects(canvasBounds, contentBounds);
        }

        public bool IsBoundsIntersects(Bounds self, Bounds bounds)
        {
            // Edges count as touching and z is ignored. On a 1920-wide canvas (x from -960 to
            // 960), a 100-wide box centred at x=1000 spans 950..1050 and still counts. One centred
            // at x=1011 (min 961) does not.
            return
                self.min.x <= bounds.max.x && self.max.x >= bounds.min.x &&
                self.min.y <= bounds.max.y && self.max.y >= bounds.min.y;
        }

        private Bounds CalculateContentBounds(RectTransform content, bool includeChildrenBounds)
        {
            var bounds = new Bounds(content.anchoredPosition, content.sizeDelta);
            if (!includeChildrenBounds)
                return bounds;

            // The result includes content's own RectTransform as well as its active children, and
            // each box is built from that transform's own anchoredPosition and sizeDelta.
            var childTransforms = content.GetComponentsInChildren<RectTransform>();
            for (var i = 0; i < childTransforms.Length; ++i)
            {
                var scrollItemBounds = new Bounds(childTransforms[i].anchoredPosition,
                                                  childTransforms[i].sizeDelta);
                bounds.Encapsulate(scrollItemBounds);
            }
            return bounds;
        }
    }
}
