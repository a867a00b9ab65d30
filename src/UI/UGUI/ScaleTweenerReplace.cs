using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Tweens the local scale.
    /// </summary>
    [AddComponentMenu("Tweeners/Tween Scale")]
    public class ScaleTweenerReplace : Vector3TweenerReplace
    {
        protected override Vector3 Value
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }

        /// <summary>
        /// Tweens the object's scale from its current value to scale, adding the tweener when it
        /// has none.
        /// </summary>
        public static ScaleTweenerReplace Begin(GameObject target, float duration, Vector3 scale)
        {
            var tweener = target.GetComponent<ScaleTweenerReplace>();
            if (tweener == null)
            {
                tweener = target.AddComponent<ScaleTweenerReplace>();
            }
            tweener.delay = 0f;
            tweener.duration = duration;
            tweener.SetStartToCurrentValue();
            tweener.to = scale;
            tweener.PlayForward();
            tweener.ResetToBeginning();
            return tweener;
        }
    }
}
