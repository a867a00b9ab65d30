/*
 * Network-serialized game clock. It registers six serializable values with BaseSmartSerializer and
 * forwards changes to the preparing time and preparing flag to public events. While the timer is
 * started and SynhStatic reports time sync complete, Update advances TotalGameTime locally by
 * frame time. Server-synced time values pull the local clock forward, or snap it when it drifts
 * too far. In Decreasing mode, passing GameLength raises OnOverTime once.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityHelpers.NetworkExtension;
using Core.GameLogic.Aspects.Util;

namespace Core.GameLogic
{
    public class InGameTime : BaseSmartSerializer
    {
        private const float CURRENT_TIME_SYNCH_DELAY = 2;
        /// <summary>
        /// Drift, in seconds, beyond which the local clock is forced to the server value even if
        /// that moves it backwards.
        /// </summary>
        private const float CLIENT_SYNC_TIME_NECESSARY_VALUE = 2;

        private float nextTimeSynch;

        private SerializableBool isTimerStarted = new SerializableBool(false);
        private SerializableFloat serverSynchedTime = new SerializableFloat(0, false);

        private SerializableBool isOvertime = new SerializableBool(false);
        private SerializableFloat preparingTime = new SerializableFloat(0, true);
        private SerializableFloat gameLength = new SerializableFloat(0, true);
        private SerializableBool isPreparing = new SerializableBool(false);

        [UsedImplicitly]
        private TimeType timeType;

        public Action OnOverTime;
        public Action<float> OnPreparingTimeChanged;
        public Action<bool> OnPreparingValueChanged; 

        public InGameTime(INetworkBehaviour networkBehaviour) : base(networkBehaviour)
        {
        }

        public void InitializeTimeType(TimeType newTimeType, float sessionLength)
        {
            // timeType is not registered as a serializable variable, so each side sets it through
            // this call.
            timeType = newTimeType;
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(isTimerStarted);
            AddNewVariable(isOvertime);
            AddNewVariable(serverSynchedTime);
            AddNewVariable(preparingTime);
            AddNewVariable(isPreparing);
            AddNewVariable(gameLength);

            // Handlers are attached after registration so incoming server values reach the local
            // clock and the public events.
            serverSynchedTime.OnChangeValue += OnNewServerSynchedTime;
            preparingTime.OnChangeValue += OnNewPreparingTime;
            isPreparing.OnChangeValue += OnPreparingtimeChanged;
        }

        public bool IsPreparingToBattle => isPreparing.CurrentValue;

        public float TimeOfPreparing => preparingTime.CurrentValue;

        public TimeType TimeType => timeType;
        public float TotalGameTime { get; private set; }

        public bool IsTimerStarted => isTimerStarted.CurrentValue;
        public bool IsOvertime => isOvertime.CurrentValue;
        public float GameLength => gameLength.CurrentValue;

        public void Update()
        {
            if (!IsTimerStarted)
            {
                return;
            }

            if (!SynhStatic.TimeSynhronisedComplete)
            {
                return;
            }

            // Time.deltaTime is scaled, so a timeScale of 0 or the finish slow-down also slows
            // this clock.
            TotalGameTime += Time.deltaTime;

            CheckForOverTime();
        }

        private void OnNewServerSynchedTime(float newSynchedTime)
        {
            // Example: local 10.0 and server 10.5 gives 10.5. Local 10.5 and server 10.2 keeps
            // 10.5, since the 0.3 gap is within 2. Local 15 and server 12 snaps back to 12, since
            // the 3 gap exceeds 2.
            if (newSynchedTime > TotalGameTime || Math.Abs(TotalGameTime - newSynchedTime) > CLIENT_SYNC_TIME_NECESSARY_VALUE)
            {
                TotalGameTime = newSynchedTime;
            }
        }

        private void OnNewPreparingTime(float newSynchedTime)
        {
            OnPreparingTimeChanged?.Invoke(newSynchedTime);
        }

        private void OnPreparingtimeChanged(bool newSynchedValue)
        {
            OnPreparingValueChanged?.Invoke(newSynchedValue);
        }

        private void CheckForOverTime()
        {
            // The isOvertime check makes OnOverTime fire only once per game, and only in
            // Decreasing mode.
            if (timeType == TimeType.Decreasing
                && !isOvertime.CurrentValue
                && TotalGameTime > GameLength)
            {
                isOvertime.CurrentValue = true;
                OnOverTime?.Invoke();
            }
        }
    }
}
