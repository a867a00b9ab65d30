/*
 * Measures a repeating interval against Time.time: CheckAndReset returns true at most once per
 * Timeout seconds and restarts the interval when it does.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class UpdateTimeout
    {
        private float lastTimeActivate;
        private float timeout;

        public float Timeout
        {
            get { return timeout; }
            set
            {
                timeout = value;
                Reset();
            }
        }
        
        public UpdateTimeout(float timeout)
        {
            Timeout = timeout;
        }

        public bool CheckAndReset()
        {
            if(Time.time - lastTimeActivate >= Timeout)
            {
                Reset();
                return true;
            }
            return false;
        }

        public void Reset()
        {
            lastTimeActivate = Time.time;
        }

        /// <summary>
        /// Moves the last activation back by a full timeout, so the next check succeeds at once.
        /// </summary>
        public void End()
        {
            Reset();
            lastTimeActivate -= Timeout;
        }

        /// <summary>
        /// Moves the last activation later, which delays the next successful check by that many
        /// seconds.
        /// </summary>
        public void Wait(float timeWaiting)
        {
            lastTimeActivate += timeWaiting;
        }
    }
}
