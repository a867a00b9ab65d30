/*
 * Records timestamped values newest first on top of the circular buffer, refusing entries older
 * than the newest one and growing the array when an overwrite would leave less than HistoryTime
 * covered.
 */
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.GameLogic.Aspects.Util;

namespace UnityHelpers.Collections
{
    public class HistoryBuffer<T> : CircularBuffer<HistoryData<T>>
    {
        public float HistoryTime { get; set; }
        /// <summary>
        /// Time elapsed since the newest entry by the synchronised clock, or float.MaxValue when
        /// empty.
        /// </summary>
        public float Recency => Count <= 0 ? float.MaxValue : SynhStatic.Timestamp - Get(0).Time;

        public HistoryBuffer(int size, float historyTime, bool autosize = false)
            : base(size, autosize)
        {
            HistoryTime = historyTime;
        }

        public void Add(T point, float timestamp = -1f, ModeOfMovement modeOfMovement = ModeOfMovement.Normal)
        {
            if (timestamp <= 0f)
            {
                timestamp = SynhStatic.Timestamp;
            }

            Add(new HistoryData<T>(point, timestamp, modeOfMovement));
        }

        public override void Add(HistoryData<T> newValue)
        {
            if (!ValidateTime(newValue.Time))
            {
                return;
            }

            if (NeedAutosizing(newValue))
            {
                Resize(Size * 2);
            }

            base.Add(newValue);
        }

        protected bool ValidateTime(float timestamp = -1f)
        {
            // Nothing is recorded until time synchronisation has completed.
            if (!SynhStatic.TimeSynhronisedComplete)
            {
                return false;
            }

            if (Count > 0)
            {
                // Entries older than the newest are refused; equal timestamps pass.
                if (Get(0).Time - timestamp > 0f)
                {
                    return false;
                }
            }

            return true;
        }

        protected bool NeedAutosizing(HistoryData<T> data)
        {
            // Growth is considered only when this entry would fill or overflow the array; with
            // fewer than 4 entries it always grows.
            if (Count + 1 < Size)
            {
                return false;
            }

            if (Count < 4)
            {
                return true;
            }

            // Count - 2 is the entry that becomes oldest once the oldest is overwritten; e.g.
            // HistoryTime 1, that entry at 10.0 and a new one at 10.6 give 0.6 < 1, so the array
            // doubles, whether Autosize is set or not.
            return data.Time - Get(Count - 2).Time < HistoryTime;
        }
    }

    public struct HistoryData<T>
    {
        public T Value { get; }
        public float Time { get; }
        public ModeOfMovement ModeMovement { get; set; }

        public HistoryData(T value, float time, ModeOfMovement modeMovement)
        {
            Value = value;
            Time = time;
            ModeMovement = modeMovement;
        }

        public HistoryData(T value) : this(value, SynhStatic.Timestamp, ModeOfMovement.Normal)
        {
        }
    }
}
