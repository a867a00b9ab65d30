/*
 * Buffer of timestamped positions kept newest first, with checks on entry. Adding a point stamps
 * it, runs ValidateTime, then inserts it in time order. A reliable resubmit clears the buffer,
 * marks a teleport, and is stored 0.2 later. Points are refused before time sync, or when older
 * than PrevHistoryData or than MaxHistoryTime.
 */
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.Aspects.Movable.Helpers;
using Core.GameLogic.Aspects.MovableAspects.Util;
using Core.GameLogic.Aspects.Util;
using UnityEngine;

namespace UnityHelpers.Collections
{
    public partial class HistoryPositionBuffer : PositionBuffer
    {
        public HistoryPositionBuffer(float maxHistoryTime = 3.0f,
            float delay = 0f,
            InterType itype = InterType.Interpolation,
            int size = 10,
            float historyTime = 2f) : base(delay, itype, size, historyTime)
        {
            MaxHistoryTime = maxHistoryTime;
        }

        public void Add(Vector3 point, float timestamp = -1, TransferMovementPositionType positionType = TransferMovementPositionType.UnreliableChannel, ModeOfMovement modeOfMovement = ModeOfMovement.Normal)
        {
            // Zero or negative means no stamp was given, so the current synchronized time is used.
            if (timestamp <= 0)
            {
                timestamp = SynhStatic.Timestamp;
            }

            if (!ValidateTime(point, timestamp, positionType)) return;


            // ValidateTime records the unshifted stamp as TeleportTime, while the stored entry is
            // 0.2 later.
            Add(positionType == TransferMovementPositionType.ReliableChannelResubmitPosition
                ? new HistoryData<Vector3>(point, timestamp + 0.2f, modeOfMovement)
                : new HistoryData<Vector3>(point, timestamp, modeOfMovement));
        }

        public override void Add(HistoryData<Vector3> newValue)
        {
            if (Count < 1)
            {
                base.Add(newValue);
                return;
            }

            int insertInd = int.MaxValue;

            // Finds the first entry older than the new one. With times [5,3,1] and a new 4 that is
            // index 1, giving [5,4,3,1]. Equal times land after the existing entries.
            for (var i = 0; i < Count; i++)
            {
                if (Get(i).Time < newValue.Time)
                {
                    insertInd = i;
                    break;
                }
            }

            // No older entry exists, so the new value is the oldest and goes at the end.
            if (insertInd == int.MaxValue)
            {
                TrySet(Count, newValue);
                return;
            }

            Insert(insertInd, newValue);
        }

        public bool IsLastPosition()
        {
            // Also true for an empty buffer.
            return Count <= 1;
        }

        protected bool ValidateTime(Vector3 point, float timestamp, TransferMovementPositionType positionType = TransferMovementPositionType.UnreliableChannel)
        {
            if (!SynhStatic.TimeSynhronisedComplete)
                return false;

            if (positionType == TransferMovementPositionType.ReliableChannelResubmitPosition)
            {
                Clear();
                PositionTeleport = point;
                TeleportTime = timestamp;
                return true;
            }

            if (PositionTeleport != null)
            {
                // Within two seconds of the teleport, points more than 2 units away are rejected
                // and the marker is kept. The first point that passes clears it.
                if (Vector3.Distance(PositionTeleport.Value, point) > 2 && TeleportTime + 2 > timestamp)
                    return false;

                PositionTeleport = null;
            }

            // Example: with the clock at 10 and MaxHistoryTime 3, a stamp of 6.5 is rejected.
            if (PrevHistoryData - timestamp > 0 || SynhStatic.Timestamp - timestamp > MaxHistoryTime)
                return false;

            return true;
        }
    }
}
