/*
 * Serializable named time window with start and end coefficients, plus derived duration and
 * coefficient span.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Respawn
{
    [Serializable]
    public class RespawnInterval
    {
        public string Name;
        public float IntervalStartTime;
        public float IntervalFinishTime;
        public float FromCoefficient;
        public float ToCoefficient;

        public float IntervalTimeLength
        {
            // Negative if the finish time is set before the start time.
            get { return IntervalFinishTime - IntervalStartTime; }
        }
        public float IntervalCoefficientLength
        {
            // Order does not matter here: From 1.5 and To 0.5 give 1, as do 0.5 and 1.5.
            get { return Mathf.Abs(ToCoefficient - FromCoefficient); }
        }
    }
}
