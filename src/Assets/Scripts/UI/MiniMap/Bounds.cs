/*
 * Holds a serialized rectangle given by two corner points and reports its width and height as
 * absolute differences, so the corners may be entered in either order.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap
{
    [System.Serializable]
    public class Bounds
    {
        [SerializeField] private Vector2 leftBottom;
        [SerializeField] private Vector2 rightTop;
        public Vector2 RightTop {
            get 
            {
                return rightTop;
            }
        }
        public Vector2 LeftBottom
        {
            get
            {
                return leftBottom;
            }
        }
        private Vector2? size;

        public Vector2 Size {
            get {
                // Computed once on first read and cached; e.g. leftBottom (10,5) and rightTop
                // (2,8) give (8,3), and later corner edits are not picked up.
                if (!size.HasValue) {
                    Vector2 value = RightTop - LeftBottom;
                    value.x = Mathf.Abs(value.x);
                    value.y = Mathf.Abs(value.y);
                    size = value;
                }
                return size.Value;
            }
        }


    }
}
