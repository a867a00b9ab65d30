/*
 * Two-layer bar: progressValue shows the current fraction at once, while changedValue trails
 * behind to show the recent change. A non-forced SetValue records when a change run began. After
 * changesHiddingDelay seconds, Update starts StartHidding, which moves the trailing layer toward
 * the current value at a fixed rate. Derived classes override the four get/set hooks to change how
 * a fraction is drawn.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class UIProgressBar : MonoBehaviour
    {
        [SerializeField]
        protected Image progressValue;
        [SerializeField]
        protected Image changedValue;

        /// <summary>
        /// Seconds the trailing layer takes to cross the whole bar; the rate is 1 divided by this,
        /// per second.
        /// </summary>
        [SerializeField, Tooltip("Time on hidding full progress bar")]
        private float changesHiddingSpeed;

        [SerializeField]
        private float changesHiddingDelay;

        private Coroutine hiddingChangeValue;

        /// <summary>
        /// A negative value means no change is waiting; Update only acts once it is positive.
        /// </summary>
        private float changesStartTime = -1;

        public virtual void SetValue(float currentValue, float maxValue, bool force = false)
        {
            // Fraction of the bar to show, for example 30 of 120 gives 0.25.
            float targetPercentageValue = currentValue / maxValue;

            // Forcing snaps the trailing layer to the target, so no catch-up is shown for this
            // change.
            if (force)
            {
                SetChangesValue(targetPercentageValue);
            }
            else if (changesStartTime < 0 && changedValue != null)
            {
                // Only the first change of a run records the time; further changes during the
                // delay do not push it back.
                changesStartTime = Time.time;
            }

            // The image is written only when the value actually differs.
            if (Math.Abs(GetProgressValue() - targetPercentageValue) > Mathf.Epsilon)
            {
                SetProgressValue(targetPercentageValue);
            }
        }

        /// <summary>
        /// Enabling resets the bar: it stops any hiding run, clears the timer and snaps the
        /// trailing layer to the current value.
        /// </summary>
        protected void OnEnable()
        {
            if (hiddingChangeValue != null)
            {
                StopCoroutine(hiddingChangeValue);
                hiddingChangeValue = null;
            }

            changesStartTime = -1;
            SetChangesValue(GetProgressValue());
        }

        protected virtual void SetProgressValue(float value)
        {
            progressValue.fillAmount = value;
        }

        protected virtual void SetChangesValue(float value)
        {
            changedValue.fillAmount = value;
        }

        protected virtual float GetProgressValue()
        {
            return progressValue.fillAmount;
        }

        protected virtual float GetChangesValue()
        {
            return changedValue.fillAmount;
        }

        protected virtual void Update()
        {
            // For example, with a delay of 0.5 and a change at t=10, hiding starts on the first
            // frame after t=10.5.
            if (hiddingChangeValue == null && changesStartTime > 0 && (Time.time - changesStartTime) > changesHiddingDelay)
            {
                hiddingChangeValue = StartCoroutine(StartHidding());
            }
        }

        public void SetColor(Color color)
        {
            progressValue.color = color;
        }

        /// <summary>
        /// Clears the timer at once so Update cannot start a second run while this one is active.
        /// </summary>
        public IEnumerator StartHidding()
        {
            changesStartTime = -1f;
            // For example, a speed of 2 gives 0.5 of the bar per second.
            float hiddingPerSec = 1.0f / changesHiddingSpeed;
            while (Math.Abs(GetProgressValue() - GetChangesValue()) > Mathf.Epsilon)
            {
                yield return null;

                float decrementValue = hiddingPerSec * Time.deltaTime;
                // Max keeps the trailing layer from dropping below the progress value. If the bar
                // grew, the trailing layer jumps straight up to it.
                SetChangesValue(Mathf.Max(GetChangesValue() - decrementValue, GetProgressValue()));
            }

            // Cleared at the end so Update can start a new run after the next change.
            hiddingChangeValue = null;
        }
    }
}
