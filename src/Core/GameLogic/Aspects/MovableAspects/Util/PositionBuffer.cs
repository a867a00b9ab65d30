using System;
using Core.GameLogic;
using Core.GameLogic.Aspects.Util;
using UnityEngine;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects.MovableAspects.Util
{
    // Class containing array of last position to interpolate between it
    public class PositionBuffer : HistoryBuffer<Vector3>
    {
        private const float INTERPOLATE_MIN_TIME_RANGE = 0.001f;

        // Type of interpolation
        public enum InterType
        {
            Interpolation,          // default interpolation
            LastValue,              // return the same after the ends of buiffer
        };

        /// <summary>
        /// Extrapolation is limited to 1 time unit past the newest sample in Interpolation mode;
        /// LastValue sets it to 0, which means no limit.
        /// </summary>
        public PositionBuffer(float delay = 0, InterType itype = InterType.Interpolation, int size = 10, float historyTime = 2) : base(size ,historyTime, false)
		{
            MaxExtrapolate = 1;
		    Type = itype;
		    TimeDelay = delay;

		    if (itype != InterType.Interpolation)
            {
                MaxExtrapolate = 0;
            }
		}

        /// <summary>
        /// Type of interpolation
        /// </summary>
        public InterType Type { get; set; }

        /// <summary>
        /// Custom delay applieng to the data
        /// </summary>
        public float TimeDelay { get; set; }

        /// <summary>
        /// Max extrapolate distance if close to the end of buffer.
        /// Zero means no limit
        /// </summary>
        public float MaxExtrapolate { get; set; }

        /// <summary>
        /// Get interpolated point at current time minus delay
        /// </summary>
        public bool GetTimePoint(ref Vector3 result)
        {
            bool extrapolate = false;
            return GetTimePoint(SynhStatic.Timestamp, ref result, ref extrapolate);
        }

        /// <summary>
        /// Get interpolated point at current time minus delay
        /// </summary>
        public bool GetTimePoint(ref Vector3 result, ref bool extrapolate)
        {
            return GetTimePoint(SynhStatic.Timestamp, ref result, ref extrapolate);
        }

        /// <summary>
        /// Average time step over up to pointsCount newest samples; times 10, 9.9 and 9.8 give (10
        /// - 9.8) / 2 = 0.1. With one or no sample the default is returned.
        /// </summary>
        public float GetMiddleTiming(int pointsCount = 3, float defaulValue = 0.1f)
        {
            if (Count <= 1)
                return defaulValue;

            var minnerCount = Mathf.Min(Count, pointsCount);
            var firstTime = Get(0).Time;
            var lastTime = Get(minnerCount - 1).Time;
            var precalculatedSyncValue = (firstTime - lastTime) / (minnerCount - 1);
            return precalculatedSyncValue;
        }

        /// <summary>
        /// Get interpolated value for current point on timeline
        /// </summary>
        public bool GetTimePoint(float timestamp, ref Vector3 result, ref bool extrapolate)
        {
            float timePoint = timestamp - TimeDelay;
            return GetInterpolatePoint(timePoint, ref result, ref extrapolate);
        }

        /// <summary>
        /// Get speed at the timePoint by timestamp
        /// </summary>
        public bool GetSpeedAtPoint(float timestamp, ref Vector3 result)
        {
            // Finite difference over 0.01 time units; both samples must succeed or false is
            // returned and result is left unchanged.
            float step = 0.01f;

            Vector3 p0 = Vector3.zero;
            Vector3 p1 = Vector3.zero;

            bool isExtrapolated = false;
            if (GetInterpolatePoint(timestamp, ref p1, ref isExtrapolated) &&
                GetInterpolatePoint(timestamp - step, ref p0, ref isExtrapolated))
            {
                result = (p1 - p0) / step;
                return true;
            }
            return false;
        }
        public Vector3 GetSpeedAtPoint(float timestamp)
        {
            Vector3 result = Vector3.zero;
            GetSpeedAtPoint(timestamp, ref result);
            return result;
        }

        /// <summary>
        /// Interpolate point and return result
        /// </summary>
        public bool GetInterpolatePoint(float atTime, ref Vector3 result, ref bool extrapolate)
        {
            for (int i = 0; Count > i + 1; i++)
            {
                var pt = Get(i);
                var pt_prev = Get(i + 1);

                // Extrapolate if at last element
                if (i == 0 && atTime > pt.Time)
                {
                    if (MaxExtrapolate > 0 &&
                        atTime - pt.Time > MaxExtrapolate)
                    {
                        return false;
                    }

                    extrapolate = true;
                    return InterpolateByType(pt_prev, pt, atTime, out result);
                }


                // The lower bound is exclusive, so a time exactly at the oldest sample finds no
                // segment.
                if (pt_prev.Time < atTime && atTime <= pt.Time)
                {
                    return InterpolateByType(pt_prev, pt, atTime, out result);
                }
            }

            // Inteprolation types
            if (Type == InterType.LastValue && Count > 0)
            {
                if (atTime > Get(0).Time)
                {
                    result = Get(0).Value;
                    extrapolate = true;
                    return true;
                }
            }

            return false;
        }

        // Get info about range by time
        public TimeRange GetRangeByTime(double atTime)
        {
            double time = atTime;
            for (int i = 0; Count > i + 1; i++)
            {
                var pt = Get(i);
                var pt_prev = Get(i + 1);

                // Extrapolate if at last element
                if (i == 0 && time > pt.Time)
                {
                    // Past the newest sample the range is padded by a fixed 0.5 plus TimeDelay.
                    return new TimeRange(pt.Time, pt.Time + 0.5f + TimeDelay);
                }


                if (pt_prev.Time < time && time <= pt.Time)
                {
                    return new TimeRange(pt_prev.Time, pt.Time + TimeDelay);
                }
            }

            return null;
        }

        private bool InterpolateByType(HistoryData<Vector3> pt_prev, HistoryData<Vector3> pt, double time, out Vector3 result)
        {
            // The span is clamped to INTERPOLATE_MIN_TIME_RANGE so two samples with equal times do
            // not divide by zero.
            var factor = (float) ((time - pt_prev.Time) / Math.Max(pt.Time - pt_prev.Time, INTERPOLATE_MIN_TIME_RANGE));

            if (Type == InterType.LastValue)
            {
                // LastValue steps: it holds the older value until the newer sample's time is
                // reached.
                result = factor < 1 ? pt_prev.Value : pt.Value;
            }
            else
            {
                result = Vector3.LerpUnclamped(pt_prev.Value, pt.Value, factor);
            }

            return true;
        }
    }
}
