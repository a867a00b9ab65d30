using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.Metrica
{
    /// <summary>
    /// Measures the frame rate while it is on the battle HUD: each frame's rate is kept, and the
    /// battle's average, lowest and median rates are read from those samples when the battle ends.
    /// </summary>
    public class HUDFPS : MonoBehaviour
    {
        private static readonly List<float> samples = new List<float>();

        /// <summary>
        /// A new HUD starts a new set of samples.
        /// </summary>
        protected void OnEnable()
        {
            samples.Clear();
        }

        protected void Update()
        {
            if (Time.unscaledDeltaTime > 0f)
            {
                samples.Add(1f / Time.unscaledDeltaTime);
            }
        }

        /// <summary>
        /// 0 when no frame has been measured.
        /// </summary>
        public static float GetAvgFps()
        {
            return samples.Count == 0 ? 0f : samples.Average();
        }

        public static float MinFps()
        {
            return samples.Count == 0 ? 0f : samples.Min();
        }

        /// <summary>
        /// The middle sample by rate; with an even count, the upper of the two middle ones.
        /// </summary>
        public static float MedianFps()
        {
            if (samples.Count == 0)
            {
                return 0f;
            }

            var sorted = samples.OrderBy(sample => sample).ToList();
            return sorted[sorted.Count / 2];
        }
    }
}
