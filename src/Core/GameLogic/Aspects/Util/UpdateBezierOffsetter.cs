using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Util
{
    /// <summary>
    /// A straight Bezier move from PointStart by Offset. OnPreUpdate runs before each update, so a
    /// listener can move the end (Offset) while the move runs; an endless one keeps following its
    /// end after the time is up.
    /// </summary>
    public class UpdateBezierOffsetter : UpdateOffsetter
    {
        public Vector3? PointStart;
        public Vector3 Offset;

        public event Action<UpdateBezierOffsetter> OnPreUpdate;

        private bool endless;

        public override Vector3 BeginPoint => PointStart.GetValueOrDefault();
        public override Vector3 EndPoint => BeginPoint + Offset;

        public override bool IsFinished => !endless && base.IsFinished;

        public void SetEndless()
        {
            endless = true;
        }

        protected override void PreUpdate()
        {
            OnPreUpdate?.Invoke(this);
        }

        protected override Vector3 Evaluate(float proccess)
        {
            return Vector3.Lerp(BeginPoint, EndPoint, proccess);
        }
    }
}
