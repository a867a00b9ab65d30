using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Aspects.Util;
using UnityEngine;

namespace Core.Metrica
{
    /// <summary>
    /// Samples the ping to the match server (SynhStatic.Ping, in milliseconds) once a second while
    /// it is on the battle HUD; the battle's average and highest ping are read when it ends.
    /// </summary>
    public class HUDPing : MonoBehaviour
    {
        private const float SAMPLE_INTERVAL = 1f;

        private static readonly List<float> samples = new List<float>();

        private float nextSampleTime;

        /// <summary>
        /// A new HUD starts a new set of samples.
        /// </summary>
        protected void OnEnable()
        {
            samples.Clear();
            nextSampleTime = Time.unscaledTime + SAMPLE_INTERVAL;
        }

        protected void Update()
        {
            if (Time.unscaledTime < nextSampleTime)
            {
                return;
            }

            nextSampleTime = Time.unscaledTime + SAMPLE_INTERVAL;
            samples.Add(SynhStatic.Ping * 1000f);
        }

        /// <summary>
        /// 0 when nothing has been sampled.
        /// </summary>
        public static float GetAvgPing()
        {
            return samples.Count == 0 ? 0f : samples.Average();
        }

        public static float MaxPing()
        {
            return samples.Count == 0 ? 0f : samples.Max();
        }
    }
}
