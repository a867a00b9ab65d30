using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Moves a vector value of this object from "from" to "to" over duration seconds, after
    /// delay seconds, while enabled; forward goes from "from" to "to", reverse back. It disables
    /// itself at the end.
    /// </summary>
    public abstract class Vector3TweenerReplace : MonoBehaviour
    {
        public Vector3 from;
        public Vector3 to;
        public float duration = 1f;
        public float delay;

        private float factor;
        private float delayLeft;
        private int direction = 1;

        protected abstract Vector3 Value { get; set; }

        public void Play(bool forward)
        {
            direction = forward ? 1 : -1;
            delayLeft = delay;
            enabled = true;
        }

        public void PlayForward()
        {
            Play(true);
        }

        public void PlayReverse()
        {
            Play(false);
        }

        /// <summary>
        /// Back to the start of the current direction.
        /// </summary>
        public void ResetToBeginning()
        {
            factor = direction > 0 ? 0f : 1f;
            delayLeft = delay;
            Value = Vector3.LerpUnclamped(from, to, factor);
        }

        public void SetStartToCurrentValue()
        {
            from = Value;
        }

        public void SetEndToCurrentValue()
        {
            to = Value;
        }

        private void Update()
        {
            if (delayLeft > 0f)
            {
                delayLeft -= Time.deltaTime;
                return;
            }
            factor = duration > 0f ? Mathf.Clamp01(factor + direction * Time.deltaTime / duration) : (direction > 0 ? 1f : 0f);
            Value = Vector3.LerpUnclamped(from, to, factor);
            if ((direction > 0 && factor >= 1f) || (direction < 0 && factor <= 0f))
            {
                enabled = false;
            }
        }
    }
}
