/*
 * Describes a span between two synchronized-clock times, tagged server or client. The factory
 * methods build a span from the current Timestamp, and conversions map each endpoint through
 * SynhTimePoint while keeping the span at least MIN_TIME_RANGE long. TimeRange stores the
 * endpoints along with the span's length before conversion, so PressedFactor shows how much a
 * conversion compressed the span. TimeRangeCallback schedules start, per-frame and end handlers
 * over a TimeRange through coroutines on the shared controller.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityHelpers;

namespace Core.GameLogic.Aspects.Util
{
    [Serializable]
    public class SynhTimeRange
    {
        public const float MIN_TIME_RANGE = 0.1f;

        [SerializeField] public TimeRange TimeRange;
        [SerializeField] public bool IsServer = false;

        public static SynhTimeRange FromServer(TimeRange range)
        {
            return new SynhTimeRange(range, true);
        }
        public static SynhTimeRange FromServer(float startDelay, float timeout = 0)
        {
            // Example: with Timestamp 100, startDelay 2 and timeout 3 give [102, 105]. The default
            // timeout of 0 gives a zero-length span whose Delay still reports 0.1.
            return new SynhTimeRange(new TimeRange(Timestamp + startDelay, Timestamp + startDelay + timeout), true);
        }
        public static SynhTimeRange FromClient(float startDelay, float timeout = 0)
        {
            return new SynhTimeRange(new TimeRange(Timestamp + startDelay, Timestamp + startDelay + timeout), false);
        }

        public static SynhTimeRange FromType(float startDelay, float timeout = 0)
        {
            // The side comes from CurrentTypeServer, which means client.
            return new SynhTimeRange(new TimeRange(Timestamp + startDelay, Timestamp + startDelay + timeout));
        }

        public static float Timestamp => SynhStatic.Timestamp;
        /// <summary>
        /// Example: the server end is 105 and now is 104, so 1 second remains plus the 0.25
        /// allowance, giving 1.25.
        /// </summary>
        public float TimeLeftToEndOnServer => (float)(ToServerTime().End - SynhStatic.Timestamp) + SynhTimePoint.TimeClientServetDeleyAllowable;

        private SynhTimeRange(TimeRange range, bool? server = null)
        {
            this.TimeRange = range;
            this.IsServer = server ?? SynhStatic.CurrentTypeServer;
        }
        /// <summary>
        /// Leaves TimeRange null and IsServer false.
        /// </summary>
        public SynhTimeRange()
        {

        }

        public TimeRange ToClientTime()
        {
            if (IsServer)
            {
                float start = new SynhTimePoint(TimeRange.Start, true).ToClient().Time;
                // Example: with Timestamp 100, the server span [98, 101] becomes [100, 101].
                // Passing the old Delay of 3 as serverDelay makes the result's PressedFactor 1/3.
                float end = Math.Max(start + MIN_TIME_RANGE, new SynhTimePoint(TimeRange.End, true).ToClient().Time);
                return new TimeRange(start, end, TimeRange.Delay);
            }
            return TimeRange;
        }
        public TimeRange ToServerTime()
        {
            if (!IsServer)
            {
                float start = new SynhTimePoint(TimeRange.Start, false).ToServer().Time;
                float end = Math.Max(start + MIN_TIME_RANGE, new SynhTimePoint(TimeRange.End, false).ToServer().Time);
                return new TimeRange(start, end, TimeRange.Delay);
            }
            return TimeRange;
        }

        public TimeRange ToType(bool? type = null)
        {
            return (type ?? SynhStatic.CurrentTypeServer) ? ToServerTime() : ToClientTime();
        }

        /// <summary>
        /// Changes the shared TimeRange object, so any TimeRangeCallback built from it sees the
        /// shifted times.
        /// </summary>
        public SynhTimeRange Offset(float timeOffset)
        {
            TimeRange.Start += timeOffset;
            TimeRange.End += timeOffset;
            return this;
        }

        public SynhTimePoint Start(bool? type = null)
        {
            return new SynhTimePoint(TimeRange.Start, IsServer).ToType(type);
        }

        public SynhTimePoint End(bool? type = null)
        {
            return new SynhTimePoint(TimeRange.End, IsServer).ToType(type);
        }
    }

    [Serializable]
    public class TimeRange
    {
        public float Start = 0.0f;
        public float End = 0.0f;

        /// <summary>
        /// The length after any clamping, relative to the length recorded at construction. Ranges
        /// built with the parameterless constructor keep serverDelay at -1 and report 1.
        /// </summary>
        public float PressedFactor => serverDelay > 0 ? Delay / serverDelay : 1;

        /// <summary>
        /// Never below 0.1, even when End is before or equal to Start.
        /// </summary>
        public float Delay => Mathf.Max((float)(End - Start), SynhTimeRange.MIN_TIME_RANGE);
        public float StartDelay => (float)(Start - SynhStatic.Timestamp);
        public float EndDelay => (float)(End - SynhStatic.Timestamp);

        /// <summary>
        /// Marked NonSerialized, so it is not serialized.
        /// </summary>
        [NonSerialized]
        private readonly float serverDelay = -1;

        public TimeRange() { }

        public TimeRange(float start, float end, float serverDelay = -1)
        {
            Start = start;
            End = end;
            // When no positive length is given, the range's own Delay is recorded, so
            // PressedFactor starts at 1.
            this.serverDelay = serverDelay > 0 ? serverDelay : Delay;
        }

        public TimeRangeCallback GetCallback()
        {
            return new TimeRangeCallback(this);
        }
    }

    public class TimeRangeCallback
    {
        /// <summary>
        /// Holds a reference rather than a copy, so later changes to the range's Start or End
        /// affect a schedule already running.
        /// </summary>
        TimeRange range;

        Action onStart;
        Action<float> onUpdate;
        Action<float> onFixedUpdate;
        Action onEnd;


        public TimeRangeCallback(TimeRange range)
        {
            this.range = range;
        }

        /// <summary>
        /// Handlers are combined with +=, and each call returns this so calls can be chained before
        /// Start.
        /// </summary>
        public TimeRangeCallback OnStart(Action action) { onStart += action; return this; }
        public TimeRangeCallback OnEnd(Action action) { onEnd += action; return this; }
        public TimeRangeCallback OnUpdate(Action<float> action) { onUpdate += action; return this; }
        public TimeRangeCallback OnFixedUpdate(Action<float> action) { onFixedUpdate += action; return this; }

        public IDisposable Start()
        {
            // With both kinds of update handler, a second callback carrying only the fixed handler
            // runs its own coroutine alongside this one, and Append joins the two disposables. The
            // start and end handlers then run only in the per-frame coroutine.
            if (onFixedUpdate != null)
            {
                if (onUpdate != null)
                {
                    var d = new TimeRangeCallback(range).OnFixedUpdate(onFixedUpdate).Start();
                    return SharedSingletons.CoroutinesController.StartDisposableCoroutine(ProccessUpdate()).Append(d);
                }
                else { 
                    return SharedSingletons.CoroutinesController.StartDisposableCoroutine(ProccessFixedUpdate());
                }
            }
            return SharedSingletons.CoroutinesController.StartDisposableCoroutine(ProccessUpdate());
        }

        IEnumerator ProccessUpdate()
        {
            // If Start has already passed, the wait length is zero or negative.
            yield return new WaitForSeconds((float)(range.Start - SynhTimeRange.Timestamp));

            onStart?.Invoke();

            if(onUpdate != null)
            { 
                // End is checked against the live Timestamp each frame, and each frame passes the
                // scaled deltaTime to the handler.
                while (range.End > SynhTimeRange.Timestamp)
                {
                    onUpdate.Invoke(Time.deltaTime);
                    yield return null;
                }
            } else
            {
                // With no per-frame handler the end waits until range.End, measured from now.
                yield return new WaitForSeconds(range.EndDelay);
            }

            onEnd?.Invoke();
        }

        IEnumerator ProccessFixedUpdate()
        {
            yield return new WaitForSeconds((float)(range.Start - SynhTimeRange.Timestamp));

            onStart?.Invoke();

            if (onFixedUpdate != null)
            {
                while (range.End > SynhTimeRange.Timestamp)
                {
                    // The handler gets the fixed step length, and the loop resumes after each
                    // physics step.
                    onFixedUpdate.Invoke(Time.fixedDeltaTime);
                    yield return new WaitForFixedUpdate();
                }
            }
            else
            {
                yield return new WaitForSeconds(range.Delay);
            }

            onEnd?.Invoke();
        }
    }
}
