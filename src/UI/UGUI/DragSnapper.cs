/*
 * Snaps a ScrollRect to its active content children. OnBeginDrag stops any glide in progress, and
 * OnEndDrag picks the active child whose centre lies nearest the view's centre and hands its index
 * to ScrollToItem. ScrollToItem works out the target position, then either jumps there or starts
 * the Snap coroutine, which interpolates the content over snapDuration and reports the index when
 * it finishes. snapCoroutine is the one piece of shared state, and StopSnap clears it before any
 * new target so that two glides never run at once. Awake must have run first, because it sets
 * scrollRect.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Snaps a scroll view to its items, the active children of its content in order: after a
    /// drag it scrolls to the item nearest the view's centre, or to the item asked for, and once
    /// that item sits at the centre it tells its index through OnSnapEnded.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class DragSnapper : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField] private float snapDuration = 0.25f;

        public event Action<int> OnSnapEnded;

        private ScrollRect scrollRect;
        private Coroutine snapCoroutine;

        /// <summary>
        /// Immediately puts the item at the centre and tells so within the call; otherwise the
        /// content glides there over snapDuration seconds of unscaled time.
        /// </summary>
        public void ScrollToItem(int index, bool immediately)
        {
            StopSnap();

            var content = scrollRect.content;
            var from = content.localPosition;
            scrollRect.ScrollToCenter(GetItem(index));
            if (immediately)
            {
                OnSnapEnded?.Invoke(index);
                return;
            }

            var to = content.localPosition;
            content.localPosition = from;
            snapCoroutine = StartCoroutine(Snap(from, to, index));
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            StopSnap();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            ScrollToItem(NearestItemIndex(), false);
        }

        private void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        private IEnumerator Snap(Vector3 from, Vector3 to, int index)
        {
            for (var elapsed = 0f; elapsed < snapDuration; elapsed += Time.unscaledDeltaTime)
            {
                scrollRect.content.localPosition = Vector3.Lerp(from, to, elapsed / snapDuration);
                yield return null;
            }

            scrollRect.content.localPosition = to;
            snapCoroutine = null;
            OnSnapEnded?.Invoke(index);
        }

        private void StopSnap()
        {
            if (snapCoroutine != null)
            {
                StopCoroutine(snapCoroutine);
                snapCoroutine = null;
            }
        }

        private RectTransform GetItem(int index)
        {
            var content = scrollRect.content;
            // Only active children are counted. For children [active, inactive, active], index 1
            // gives the third child. An index past the last active child gives null.
            var activeIndex = 0;
            for (var i = 0; i < content.childCount; i++)
            {
                var child = content.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                if (activeIndex == index)
                {
                    return (RectTransform)child;
                }

                activeIndex++;
            }

            return null;
        }

        private int NearestItemIndex()
        {
            // Without a viewport, the snapper's own RectTransform serves as the view.
            var view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)transform;
            var viewRect = view.rect;
            var viewCenter = viewRect.min + viewRect.size * 0.5f;
            var content = scrollRect.content;
            var corners = new Vector3[4];
            var nearestIndex = 0;
            var nearestDistance = float.MaxValue;
            var activeIndex = 0;
            for (var i = 0; i < content.childCount; i++)
            {
                var child = content.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                ((RectTransform)child).GetWorldCorners(corners);
                // Corners 0 and 2 are opposite corners, so their midpoint is the item's centre. It
                // is taken into the view's local space, the same space as viewCenter. Squared
                // distance is enough for comparing.
                Vector3 center = view.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
                var distance = (new Vector2(center.x, center.y) - viewCenter).sqrMagnitude;
                // The strict comparison keeps the earlier item on a tie. With no active children,
                // the method returns 0.
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearestIndex = activeIndex;
                }

                activeIndex++;
            }

            return nearestIndex;
        }
    }
}
