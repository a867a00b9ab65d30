/*
 * Binds the base Vector3 tweener to localPosition, so tweened values move the object relative to
 * its parent.
 */
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Tweens the local position.
    /// </summary>
    [AddComponentMenu("Tweeners/Tween Position")]
    public class PositionTweenerReplace : Vector3TweenerReplace
    {
        protected override Vector3 Value
        {
            get { return transform.localPosition; }
            set { transform.localPosition = value; }
        }
    }
}
