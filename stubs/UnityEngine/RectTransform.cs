// Stand-in for the Unity engine: RectTransform, a Transform laid out as a rectangle inside its parent's.
namespace UnityEngine
{
    /// <summary>
    /// Derives every layout value from anchors, pivot, sizeDelta and the parent's rect on each
    /// read, storing nothing else. A parent that is not a RectTransform counts as an empty rect at
    /// the origin. anchoredPosition and the offsets are read and written through localPosition.
    /// Because nothing is cached, ForceUpdateRectTransforms is empty here.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        private Rect ParentRect
        {
            get { return parent is RectTransform rectParent ? rectParent.rect : new Rect(0f, 0f, 0f, 0f); }
        }

        // The point in the parent's rect that anchoredPosition is measured from.
        private Vector2 AnchorReference
        {
            get
            {
                Rect parentRect = ParentRect;
                Vector2 anchor = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return parentRect.min + Vector2.Scale(anchor, parentRect.size);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set
            {
                Vector2 local = AnchorReference + value;
                localPosition = new Vector3(local.x, local.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }
            set
            {
                anchoredPosition = value;
                localPosition = new Vector3(localPosition.x, localPosition.y, value.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentRect.size);
                return new Rect(-Vector2.Scale(pivot, size), size);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 change = value - offsetMin;
                sizeDelta -= change;
                anchoredPosition += Vector2.Scale(change, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 change = value - offsetMax;
                sizeDelta += change;
                anchoredPosition += Vector2.Scale(change, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 stretch = Vector2.Scale(ParentRect.size, anchorMax - anchorMin);
            sizeDelta = axis == Axis.Horizontal
                ? new Vector2(size - stretch.x, sizeDelta.y)
                : new Vector2(sizeDelta.x, size - stretch.y);
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void ForceUpdateRectTransforms()
        {
        }
    }
}
