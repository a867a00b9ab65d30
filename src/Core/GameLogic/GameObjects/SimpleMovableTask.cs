/*
 * Describes one movement from FromPoint to ToPoint and turns it into an UpdateOffsetter that
 * drives the motion. A task is built through its constructors and chained setters.
 * AcceptedToAspect then fills the start point and a speed from the owning aspect, and ToOffsetter
 * derives the duration and builds either a gravity arc or a Bezier path. Point resolves a world
 * position as a stored offset plus the position of an optional target object. Time and Speed use
 * -1 as not set.
 */
using Core.GameLogic.Aspects.Movable;
using Core.GameLogic.Aspects.Util;
using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public partial class SimpleMovableTask
    {
        private const float MIN_SPEED = 0.1f;

        [SerializeField]
        public Point FromPoint;

        [SerializeField]
        public Point ToPoint;

        [SerializeField]
        public bool GravityMode;

        [SerializeField]
        public float Time = -1;

        [SerializeField]
        public float Speed = -1;

        public SimpleMovableTask(Point to)
        {
            ToPoint = to;
        }

        public SimpleMovableTask(GravityEffector.Target target)
        {
            Time = -1;
            Speed = -1;

            // The target point is absolute, so this Point has no relative object; a TimeLeft of
            // zero or less leaves Time unset.
            ToPoint = new Point(target.Point);
            SetGravity(true, target.TimeLeft);
        }

        public SimpleMovableTask() { }

        public void AcceptedToAspect(IMovableExtensionAspect aspect)
        {
            // A missing start is taken from the owner's current position, which is its collider
            // center when it has one.
            if (FromPoint == null)
            {
                FromPoint = new Point(aspect.Owner);
            }

            // With no explicit time, keep a positive Speed or else use the aspect's default
            // clamped to at least 0.1. SetSpeed also clears Time, so the duration is derived
            // later.
            if (Time < 0)
            {
                SetSpeed(Speed > 0 ? Speed : Mathf.Max(aspect.DefaultSpeed, MIN_SPEED));
            }
        }

        public SimpleMovableTask SetGravity(bool value, float time = -1)
        {
            GravityMode = value;
            if (time > 0)
            {
                SetTime(time);
            }
            return this;
        }
        public SimpleMovableTask SetSpeed(float speed)
        {
            Time = -1;
            Speed = speed;
            return this;
        }
        public SimpleMovableTask SetFromPoint(Point point)
        {
            FromPoint = point;
            return this;
        }
        public SimpleMovableTask SetToPoint(Point point)
        {
            ToPoint = point;
            return this;
        }
        public SimpleMovableTask SetTime(float time)
        {
            Time = time;
            return this;
        }

        public float GetCalcalanedTime(bool refresh = false)
        {
            // The duration is derived only from a positive Speed, and only when Time is unset or
            // refresh is asked. For example, points 10 apart at Speed 2 give Time 5. Without a
            // speed, the stored Time is returned as is.
            if (Speed > 0 && (Time <= 0 || refresh))
            {
                var distance = (FromPoint.ResultPosition - ToPoint.ResultPosition).magnitude;
                Time = distance / Speed;
            }
            return Time;
        }

        public UpdateOffsetter ToOffsetter()
        {
            var dist = GetCalcalanedTime();

            // Gravity mode skips following and hands the target and duration to GravityEffector as
            // relative time.
            if (GravityMode)
            {
                return new GravityEffector.Target
                {
                    Point = ToPoint.ResultPosition,
                    Time = dist,
                    IsRelativeTime = true
                }
                    .ToOffsetter(FromPoint.ResultPosition);
            }

            var o = new UpdateBezierOffsetter
            {
                PointStart = FromPoint.ResultPosition,
                Offset = ToPoint.ResultPosition - FromPoint.ResultPosition,
                DelayTime = dist,
            };

            //обновление только конечной точки + эта каша 
            if (ToPoint.IsFollow)
            {
                // Before each update the offset is rebuilt from the target's current position, so
                // the path ends on a moving target.
                o.OnPreUpdate += (UpdateBezierOffsetter offsetter) =>
                {
                    offsetter.Offset = ToPoint.ResultPosition - offsetter.PointStart.Value;
                };

                //продолжать следовать до конца движения
                if (ToPoint.IsEndless)
                {
                    o.SetEndless();
                }
            }

            return o;
        }


        [Serializable]
        public partial class Point
        {
            [SerializeField]
            public uint targetId;

            [NonSerialized]
            private IGameObject targetObject;

            /// <summary>
            /// Resolved on first read by id from the game's objects container. A failed lookup
            /// resets targetId to 0, so the point becomes absolute and no lookup is repeated. The
            /// setter caches the object without touching targetId.
            /// </summary>
            public IGameObject TargetObject
            {
                get
                {
                    if (targetId > 0 && targetObject == null)
                    {
                        targetObject = SharedSingletons.Game.ModeData.ObjectsContainer.GetObject(targetId);
                        if (targetObject == null)
                            targetId = 0;
                    }
                    return targetObject;
                }

                set
                {
                    targetObject = value;
                }
            }
            [SerializeField]
            public FollowType follow;

            public bool IsFollow => follow != FollowType.NONE;

            public bool IsEndless => follow == FollowType.FOLLOW_ENDLESS;

            public Point(IGameObject @object, FollowType following = FollowType.NONE, Vector3? relativePoint = default)
            {
                TargetObject = @object;
                position = relativePoint ?? Vector3.zero;

                follow = following;
            }

            public Point(Vector3 absalutePoint, IGameObject relativeObject = null)
            {
                TargetObject = relativeObject;
                // Stores the absolute point as an offset from the object, so ResultPosition equals
                // it now and then moves with the object. For example, point (5,0,0) with object
                // center (2,0,0) stores (3,0,0).
                position = absalutePoint - TargetObjectPos;
            }

            public Point() { }


            private Vector3 TargetObjectPos
            {
                get
                {
                    if (TargetObject == null)
                        return Vector3.zero;

                    var col = TargetObject.Collider;
                    return col == null ? TargetObject.Position : col.bounds.center;
                }
            }
            public Vector3 ResultPosition => position + TargetObjectPos;

            public enum FollowType
            {
                NONE, FOLLOW, FOLLOW_ENDLESS,
            }
        }
    }
}
