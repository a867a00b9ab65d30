using UnityEngine;

namespace UnityHelpers.Collections
{
    public partial class HistoryPositionBuffer
    {
        /// <summary>How old, in seconds of the synced clock, an incoming point may be.</summary>
        public float MaxHistoryTime { get; set; }

        /// <summary>Where the last resubmit put the object, until the first point after it is accepted.</summary>
        protected Vector3? PositionTeleport { get; set; }

        protected float TeleportTime { get; set; }

        /// <summary>The time of the newest point held; a point older than it is refused.</summary>
        protected float PrevHistoryData => Count > 0 ? Get(0).Time : float.MinValue;
    }
}
