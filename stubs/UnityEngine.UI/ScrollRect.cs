// Stand-in for Unity's UI (UnityEngine.UI): ScrollRect, whose normalized position is where its content sits inside the viewport; setting it (or ScrollToCenter) moves the content.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private RectTransform m_Content;
        private RectTransform m_Viewport;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        /// <summary>Stops the content's inertia; the stand-in's content moves only when set, so there is none to stop.</summary>
        public void StopMovement()
        {
        }

        private RectTransform ViewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        private static float Along(Vector2 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        /// <summary>The content's rect in the view's space: min and max along the axis.</summary>
        private void ContentBounds(int axis, out float min, out float max)
        {
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            min = float.PositiveInfinity;
            max = float.NegativeInfinity;
            foreach (Vector3 corner in corners)
            {
                float v = Along(ViewRect.InverseTransformPoint(corner), axis);
                min = Mathf.Min(min, v);
                max = Mathf.Max(max, v);
            }
        }

        /// <summary>0 when the content's start meets the view's start, 1 when its end meets the view's end.</summary>
        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0f;
            }

            Rect view = ViewRect.rect;
            ContentBounds(axis, out float contentMin, out float contentMax);
            float hidden = (contentMax - contentMin) - Along(view.size, axis);
            if (hidden <= 0f)
            {
                return Along(view.min, axis) > contentMin ? 1f : 0f;
            }

            return (Along(view.min, axis) - contentMin) / hidden;
        }

        /// <summary>Scrolls on each axis where the content is larger than the view so that the target's centre comes as near the view's centre as the content's ends allow.</summary>
        public void ScrollToCenter(RectTransform target)
        {
            if (m_Content == null || target == null)
            {
                return;
            }

            var corners = new Vector3[4];
            target.GetWorldCorners(corners);
            Vector3 targetCenter = ViewRect.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
            Rect view = ViewRect.rect;
            for (int axis = 0; axis < 2; axis++)
            {
                ContentBounds(axis, out float contentMin, out float contentMax);
                float hidden = (contentMax - contentMin) - Along(view.size, axis);
                if (hidden <= 0f)
                {
                    continue;
                }

                float shift = Along(view.min, axis) + Along(view.size, axis) * 0.5f - Along(targetCenter, axis);
                SetNormalizedPosition(Mathf.Clamp01((Along(view.min, axis) - (contentMin + shift)) / hidden), axis);
            }
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }

            Rect view = ViewRect.rect;
            ContentBounds(axis, out float contentMin, out float contentMax);
            float hidden = (contentMax - contentMin) - Along(view.size, axis);
            float wantedMin = Along(view.min, axis) - value * hidden;
            Vector3 local = m_Content.localPosition;
            float shift = wantedMin - contentMin;
            local = axis == 0 ? new Vector3(local.x + shift, local.y, local.z) : new Vector3(local.x, local.y + shift, local.z);
            m_Content.localPosition = local;
        }
    }
}
