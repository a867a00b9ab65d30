/*
 * Tracks the client's ping and its clock offset from a reference clock by averaging recent
 * samples, and publishes a synchronized clock as Time.unscaledTime plus the offset. Offset samples
 * enter through PutClientTimeOffsetValue. It collects them until the buffer is full, then locks
 * once a sample lands within 1 second of the average. After locking, a sample off by 0.1 or more
 * clears everything so that collection restarts. Update must run every frame so that smoothed
 * jumps in the offset decay.
 */
using System;
using UnityEngine;
using UnityHelpers.Collections;
using UnityHelpers;
using UnityHelpers.Serializable;
using Core.GameLogic.Aspects.Util;

namespace Core.GameLogic.Aspects.Util
{
    public static class SynhStatic
    {
        /// <summary>
        /// Ping is the plain mean of the last 5 samples, with no smoothing.
        /// </summary>
        private static CachedValue pingInstantValues = new CachedValue(5);
        /// <summary>
        /// The offset averages the last 10 samples with smoothing on, so a change in the mean eases
        /// in over time rather than making Timestamp jump.
        /// </summary>
        private static CachedValue timeOffsetValues = new CachedValue(10, true);

        public static bool TimeSynhronisedComplete { get; private set; } = false;
        public static float BaseTime { get; private set; } = 0;

        /// <summary>
        /// A full buffer counts as synched when a new sample is closer to the average than this
        /// before locking, or closer than AVAILABLE_OFFSET_TARGET once locked.
        /// </summary>
        private const double AVAILABLE_OFFSET_RANGE = 1;
        private const double AVAILABLE_OFFSET_TARGET = 0.1f;

        public static float Ping => pingInstantValues.Value;
        public static float TimeOffset => timeOffsetValues.Value;
        public static float Timestamp => Time.unscaledTime + TimeOffset;
        /// <summary>
        /// Constant false, so every default side chosen through it resolves to client.
        /// </summary>
        public static bool CurrentTypeServer => false;

        /// <summary>
        /// Set only inside the full-buffer branch of PutClientTimeOffsetValue, and cleared together
        /// with the buffer by DropTimeSynhrosisation.
        /// </summary>
        private static bool timeIsSynched = false;
        static SynhStatic()
        {
            timeIsSynched = false;
        }
        public static void InitBaseTime()
        {
            DropTimeSynhrosisation();
            
            UpdateOffsetterStatic.Reset();
        }

        public static void PutClientPingValue(float value)
        {
            pingInstantValues.Put(value);
        }
        /// <summary>
        /// Example: the full buffer averages 2.0 and the clock is not yet synched; a sample of 2.5
        /// is within 1, so the clock locks and the sample is not stored. A later sample of 2.15 is
        /// 0.15 away, which is not under 0.1, so all samples are dropped and that sample is
        /// discarded too.
        /// </summary>
        public static void PutClientTimeOffsetValue(float value)
        {
            if (TimeSynhronisedComplete && timeOffsetValues.IsFilledFull)
            {
                if (Math.Abs(TimeOffset - value) < (timeIsSynched ? AVAILABLE_OFFSET_TARGET : AVAILABLE_OFFSET_RANGE))
                {
                    if (!timeIsSynched)
                        UnityEngine.Debug.Log($"Time is synched offset: {timeOffsetValues.Value}");
                    timeIsSynched = true;
                    return;
                }
            }

            if (timeIsSynched)
            {
                UnityEngine.Debug.Log($"Update time...");
                DropTimeSynhrosisation();
                return;
            }

            // This runs while the buffer is still filling, or when a full unlocked buffer gets a
            // sample 1 or more away; a full circular buffer then replaces its oldest entry.
            timeOffsetValues.Put(value);

            if (!TimeSynhronisedComplete)
                TimeSynhronisedComplete = true;                        
        }

        private static void DropTimeSynhrosisation()
        {
            timeOffsetValues.Clear();
            timeIsSynched = false;
            TimeSynhronisedComplete = false;
        }

        /// <summary>
        /// Offset smoothing only decays while at least one sample has been accepted since the last
        /// drop.
        /// </summary>
        public static void Update()
        {
            if (!TimeSynhronisedComplete) return;
            timeOffsetValues.Update();
        }

        /// <summary>
        /// Holds a fixed-size ring of samples whose mean is recomputed on every Put. The optional
        /// softing term temporarily holds Value at the previous mean.
        /// </summary>
        private class CachedValue
        {
            private const float FLOATING_SPEED = 10;

            private bool isSofting;
            private int size;
            private CircularBuffer<float> buffer;

            private float lastValue;
            private float softing;

            public float Value => lastValue + softing;
            public bool HasValue => buffer.Count > 0;
            /// <summary>
            /// True once the buffer holds as many samples as its capacity.
            /// </summary>
            public bool IsFilledFull => buffer.Count >= buffer.Size;

            public CachedValue(int sizeCache, bool soft = false)
            {
                size = sizeCache;
                isSofting = soft;
                buffer = new CircularBuffer<float>(size);
            }

            public void Put(float value)
            {
                if (!HasValue)
                {
                    // An empty buffer means a fresh start, so any leftover smoothing is discarded
                    // before the first sample sets the mean.
                    softing = 0;
                }
                buffer.Add(value);
                CacheCalc();
            }

            public void Clear()
            {
                buffer.Clear();
                // Until the next Put, Value is just the current softing term, because lastValue is
                // now 0.
                lastValue = 0;
            }

            private void CacheCalc()
            {
                if(HasValue)
                {
                    float summ = 0;
                    foreach (var item in buffer)
                    {
                        summ += item;
                    }
                    float value = summ / buffer.Count;
                    if (isSofting)
                    {
                        // Example: the old mean is 2.0 and the new mean is 2.4, so softing becomes
                        // -0.4 and Value still reads 2.0. Jumps larger than 1 skip smoothing and
                        // apply at once.
                        softing = lastValue - value;
                        if (Mathf.Abs(softing) > 1)
                        {
                            softing = 0;
                        }
                    }
                    lastValue = value;
                }
            }

            public void Update()
            {
                if (!isSofting) return;
                // Each frame closes deltaTime*10 of the gap, about 17% at 60 fps, so softing fades
                // within a fraction of a second.
                softing = Mathf.Lerp(softing, 0, Time.deltaTime * FLOATING_SPEED);
            }
        }        
    }
}
