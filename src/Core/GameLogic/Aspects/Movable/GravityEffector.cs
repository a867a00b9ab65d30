using Core.GameLogic.Aspects.Util;
using UnityEngine;

namespace Core.GameLogic.Aspects.Movable
{
    /// <summary>
    /// Moves under gravity: a body thrown so that it lands on a point at a given time, falling
    /// along the arc that Physics.gravity gives it.
    /// </summary>
    public class GravityEffector
    {
        /// <summary>
        /// Where a gravity move lands and when. With IsRelativeTime, Time is the flight's length in
        /// seconds; otherwise it is the synchronised time (SynhStatic.Timestamp) of landing.
        /// </summary>
        public class Target
        {
            public Vector3 Point;
            public float Time;
            public bool IsRelativeTime;

            /// <summary>
            /// Seconds until landing; zero or less when the landing time is already past.
            /// </summary>
            public float TimeLeft => IsRelativeTime ? Time : Time - SynhStatic.Timestamp;

            /// <summary>
            /// The flight from the start point to Point that takes TimeLeft seconds.
            /// </summary>
            public UpdateOffsetter ToOffsetter(Vector3 from)
            {
                return new GravityOffsetter(from, Point) { DelayTime = TimeLeft };
            }
        }

        /// <summary>
        /// The arc p(t) = from + v * t + g * t² / 2, with the start speed v chosen so that the arc
        /// reaches the end point when the time is up.
        /// </summary>
        private class GravityOffsetter : UpdateOffsetter
        {
            private readonly Vector3 from;
            private readonly Vector3 to;

            public GravityOffsetter(Vector3 from, Vector3 to)
            {
                this.from = from;
                this.to = to;
            }

            public override Vector3 BeginPoint => from;
            public override Vector3 EndPoint => to;

            protected override Vector3 Evaluate(float proccess)
            {
                if (DelayTime <= 0f || proccess >= 1f)
                {
                    return to;
                }

                var gravity = Physics.gravity;
                var startSpeed = (to - from) / DelayTime - gravity * (DelayTime / 2f);
                var time = proccess * DelayTime;
                return from + startSpeed * time + gravity * (time * time / 2f);
            }
        }
    }
}
