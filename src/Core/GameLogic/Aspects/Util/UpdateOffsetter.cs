using UnityEngine;
using UnityHelpers.Serializable;

namespace Core.GameLogic.Aspects.Util
{
    /// <summary>
    /// A move from BeginPoint to EndPoint over DelayTime seconds of synchronised time, started by
    /// its first Update. Tests true while it runs; a finished (or missing) offsetter tests false.
    /// </summary>
    public abstract class UpdateOffsetter
    {
        /// <summary>
        /// How long the move takes, in seconds; zero or less finishes it on the first update.
        /// </summary>
        public float DelayTime;

        private bool started;
        private float startTime;
        private int clockVersion;

        /// <summary>
        /// Progress from 0 (not started) to 1 (done).
        /// </summary>
        public float Proccess { get; private set; }

        public abstract Vector3 BeginPoint { get; }
        public abstract Vector3 EndPoint { get; }

        public virtual bool IsFinished => Proccess >= 1f;

        /// <summary>
        /// Advances the progress to the current time and returns the position for it.
        /// </summary>
        public Vector3 Update()
        {
            PreUpdate();

            var now = SynhStatic.Timestamp;
            if (!started)
            {
                started = true;
                startTime = now;
                clockVersion = UpdateOffsetterStatic.ClockVersion;
            }
            else if (clockVersion != UpdateOffsetterStatic.ClockVersion)
            {
                startTime = now - Proccess * DelayTime;
                clockVersion = UpdateOffsetterStatic.ClockVersion;
            }

            Proccess = DelayTime > 0f ? Mathf.Clamp01((now - startTime) / DelayTime) : 1f;
            return Evaluate(Proccess);
        }

        protected virtual void PreUpdate()
        {
        }

        protected abstract Vector3 Evaluate(float proccess);

        public static implicit operator bool(UpdateOffsetter offsetter)
        {
            return !ReferenceEquals(offsetter, null) && !offsetter.IsFinished;
        }
    }
}
