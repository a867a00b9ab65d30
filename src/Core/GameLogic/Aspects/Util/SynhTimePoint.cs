/*
 * Represents a moment on the synchronized clock, tagged as either server-side or client-side. It
 * converts between the two sides and schedules a callback for that moment. Both delay constants
 * are zero, so converting a point onto the other side only clamps a past time up to the current
 * Timestamp. Scheduling runs a coroutine on the shared coroutine controller and waits out the
 * remaining Delay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityHelpers;

namespace Core.GameLogic.Aspects.Util
{
    [Serializable]
    public class SynhTimePoint
    {
        private const float ALLOWABLE_RANGE_MULTIPLIER = 2.5f;
        private const float MIN_DALAY_MULTIPLIER = 2;

        public const float TimeClientServetDeley = 0;
        public const float MinServerDelay = 0;
        public const float TimeClientServetDeleyAllowable = 0.25f;

        [SerializeField] public float Time = 0.0f;
        [SerializeField] public bool IsServerType = false;

        /// <summary>
        /// Seconds from the current synchronized Timestamp until this point; negative once the
        /// point has passed.
        /// </summary>
        public float Delay => (float)(Time - SynhStatic.Timestamp);

        public SynhTimePoint(float time = 0, bool? isTypeServer = null)
        {
            // A time of 0 means "now", so a point at exactly 0 cannot be stored through this
            // constructor.
            if (time == 0) time = SynhStatic.Timestamp;
            Time = time;
            IsServerType = isTypeServer ?? SynhStatic.CurrentTypeServer;
        }

        public SynhTimePoint ToClient()
        {
            if (IsServerType)
            {
                // Example: with Timestamp 100, a server point at 98 becomes 100 and one at 103
                // stays 103.
                return new SynhTimePoint(Math.Max(SynhStatic.Timestamp, Time - TimeClientServetDeley), true);
            }
            else
            {
                return Clone();
            }
        }
        public SynhTimePoint ToServer()
        {
            if (!IsServerType)
            {
                return new SynhTimePoint(Math.Max(SynhStatic.Timestamp + MinServerDelay, Time + TimeClientServetDeley), true);
            }
            else
            {
                return Clone();
            }
        }

        public SynhTimePoint ToType(bool? serverType = null)
        {
            return (serverType ?? SynhStatic.CurrentTypeServer) ? ToServer() : ToClient();
        }

        public SynhTimePoint Clone()
        {
            return new SynhTimePoint(Time, IsServerType);
        }

        /// <summary>
        /// Changes this instance and returns it, unlike the conversions, which build new points.
        /// </summary>
        public SynhTimePoint Offset(float timeOffset)
        {
            Time += timeOffset;
            return this;
        }

        public IDisposable OnEvent(Action action)
        {
            return SharedSingletons.CoroutinesController.StartDisposableCoroutine(CallbackProccess(action));
        }

        public IEnumerator CallbackProccess(Action action)
        {
            // WaitForSeconds runs on scaled game time while Delay is measured on unscaled time, so
            // a timeScale other than 1 shifts when the action fires.
            if(Delay > 0)
                yield return new WaitForSeconds(Delay);

            action?.Invoke();
        }

        public static SynhTimePoint Server(float time)
        {
            return new SynhTimePoint(time, true);
        }
        public static SynhTimePoint Client(float time)
        {
            return new SynhTimePoint(time, false);
        }

        public static SynhTimePoint CurrentType(float time)
        {
            return new SynhTimePoint(time, SynhStatic.CurrentTypeServer);
        }

        public static SynhTimePoint ByDelay(float timeDelay)
        {
            // A delay of 0 yields the current Timestamp, which is the same as Now().
            return new SynhTimePoint(SynhStatic.Timestamp + timeDelay);
        }

        public static SynhTimePoint Now()
        {
            return new SynhTimePoint();
        }
    }
}
