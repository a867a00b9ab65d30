using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// Helpers for moving along splines.
    /// </summary>
    public static class MathUtilsSplines
    {
        /// <summary>
        /// Eases a curve parameter t (0..1): the speed grows evenly from 0 until accelerateEnd,
        /// stays constant until decelerateStart, then falls evenly to 0 at 1. With 0 and 1 there is
        /// no easing and t comes back unchanged; the result always runs from 0 to 1.
        /// </summary>
        public static float Ease(float t, float accelerateEnd, float decelerateStart)
        {
            if (t <= 0f)
            {
                return 0f;
            }

            if (t >= 1f)
            {
                return 1f;
            }

            // The greatest speed, chosen so that the whole way is 1.
            float speed = 2f / (1f + decelerateStart - accelerateEnd);

            if (t < accelerateEnd)
            {
                return speed * t * t / (2f * accelerateEnd);
            }

            if (t < decelerateStart)
            {
                return speed * (accelerateEnd / 2f + t - accelerateEnd);
            }

            float sinceDecelerate = t - decelerateStart;
            return speed * (accelerateEnd / 2f + decelerateStart - accelerateEnd + sinceDecelerate -
                            sinceDecelerate * sinceDecelerate / (2f * (1f - decelerateStart)));
        }
    }
}
