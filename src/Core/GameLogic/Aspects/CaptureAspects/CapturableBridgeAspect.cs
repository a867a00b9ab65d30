/*
 * Client-side state of a capturable bridge. Capture progress arrives in one of three ways: a full
 * snapshot, a delta guarded by a dirty mask, or one of three RPCs, and all of them write the same
 * properties. StartAspect must run before any deserialization, because snapshots and deltas both
 * read and write the team dictionary it builds. Becoming captured raises OnCaptured with
 * Team.Neutral and disables the owner's collider. Progress deltas raise OnCapturablePercentChanged
 * with the overall percent.
 */
using System;
using System.Collections.Generic;
using Core.Aspects.Configs.CaptureConfigs;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.CaptureAspects
{
    [NetworkAspectProcessor(GameObjectType.SceneObject)]
    public class CapturableBridgeAspect : BaseNetworkAspect, ICapturableAspect
    {
        private const float CaptureSyncTolerance = 0.001f;

        #region Networking

        private bool isCaptured;
        private float capturedValue;
        private float lastSerializedValue;

        private const byte captureValueBit = 1 << 0;
        private byte networkMask;

        #endregion
        
        private float lastSyncCaptureTime;
        
        private int capturersCount;
        private float capturePower;
        
        public bool IsCaptured
        {
            get => isCaptured;
            // Setting true disables the owner's Collider if it has one. Setting false only stores
            // the flag and leaves the collider as it is.
            private set
            {
                isCaptured = value;
                
                if (isCaptured)
                {
                    Debug.Log($"CapturableBridgeAspect - Костыль! Почини меня, когда найдёшь решение получше.");
                    var gameObjectCollider = Owner.gameObject.GetComponent<Collider>();
                    if (gameObjectCollider != null)
                    {
                        gameObjectCollider.enabled = false;
                    }
                }
            }
        }

        public float CapturedValue
        {
            get => capturedValue;
            // Negative input is clamped to zero, so -3 stores 0 and 5 stores 5. There is no upper
            // clamp, so the percent can go above 1.
            set => capturedValue = value < 0 ? 0 : value;
        }

        public float NecessaryCaptureValue => BridgeAspectConfig.NecessaryCaptureValue;
        public float CaptureRadius => BridgeAspectConfig.CaptureRadius;
        public float CapturePower { get; private set; }

        public bool IsLocked => false;
        public Team PointTeam { get; }

        public float DefenceRadius { get; }
        public Team DefaultTeam => Team.Neutral;

        public CapturablePointAspect LeftPoint { get; }
        public CapturablePointAspect RightPoint { get; }
        
        public Action<Team, ICapturableAspect> OnCaptured { get; set; }
        
        public Action<Team> OnLoosed { get; set; }
        public Action<bool> OnLockStateChanged { get; set; }
        public Action<float> OnCapturablePercentChanged { get; set; }

        public CapturableElementState ElementState { get; set; }
        public Dictionary<Team, float> TeamsCapturedValues { get; set; }

        private CapturableBridgeAspectConfig BridgeAspectConfig => GetConfig<CapturableBridgeAspectConfig>();

        public override void Release()
        {
        }

        #region NetworkImplementation

        [ClientRpc(channel = 2)]
        public void RpcChangeCaptureState(bool value)
        {
            // The flag is set first, so the collider is already disabled when OnCaptured listeners
            // run. False clears the flag and raises no event.
            IsCaptured = value;
            if (value) OnCaptured?.Invoke(Team.Neutral, this);
        }

        [ClientRpc(channel = 2)]
        public void RpcChangeElementState(byte state)
        {
            ElementState = (CapturableElementState) state;
        }

        [ClientRpc(channel = 2)]
        public void RpcCapturePower(float value)
        {
            CapturePower = value;
        }

        #endregion

        /// <summary>
        /// Float ratio of progress to the configured requirement: 30 of 120 gives 0.25. A zero
        /// requirement yields infinity or NaN rather than an exception.
        /// </summary>
        public float GetCapturePercent => CapturedValue / BridgeAspectConfig.NecessaryCaptureValue;

        /// <summary>
        /// A team missing from the dictionary falls back to the overall percent. The dictionary
        /// must already exist, which StartAspect ensures.
        /// </summary>
        public float GetCapturePercentForTeam(Team team)
        {
            if (TeamsCapturedValues.ContainsKey(team) == false)
                return GetCapturePercent;

            return TeamsCapturedValues[team] / BridgeAspectConfig.NecessaryCaptureValue;
        }

        public void SetLockState(bool state)
        {
            throw new NotImplementedException("А чо, мосты тоже лочим? Тогда нужно это заимплиментить по образу и подобию захватываемых точек.");
        }

        public override void StartAspect()
        {
            // Adds one zero entry per configured team. A team listed twice makes Add throw.
            TeamsCapturedValues = new Dictionary<Team, float>();
            foreach (var team in BridgeAspectConfig.TeamForPercents) 
                TeamsCapturedValues.Add(team, 0);
        }

        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState)
        {
            // The snapshot is read in a fixed order: captured flag, captured value, capture power,
            // element state byte, then one float per team in TeamForPercents order. The reader
            // depends on the sender using exactly this order.
            if (isInitialState)
            {
                IsCaptured = networkReader.ReadBoolean();
                // Raised here too, so an object that is already captured when its first snapshot
                // arrives still notifies listeners.
                if (isCaptured) OnCaptured?.Invoke(Team.Neutral, this);
                CapturedValue = networkReader.ReadSingle();
                CapturePower = networkReader.ReadSingle();
                ElementState = (CapturableElementState) networkReader.ReadByte();
                for (var i = 0; i < BridgeAspectConfig.TeamForPercents.Length; i++)
                    TeamsCapturedValues[BridgeAspectConfig.TeamForPercents[i]] = networkReader.ReadSingle();

                return;
            }
            
            // Only bit 0 of the mask is handled. When it is clear, nothing more is read from this
            // update.
            var dirtyMask = networkReader.ReadByte();
            if (IsBitSerialized(captureValueBit, dirtyMask))
            {
                CapturedValue = networkReader.ReadSingle();
                // Listeners are invoked before the per-team values below are updated, so
                // GetCapturePercentForTeam inside the callback still sees the previous team
                // values.
                OnCapturablePercentChanged?.Invoke(GetCapturePercent);
                for (var i = 0; i < BridgeAspectConfig.TeamForPercents.Length; i++)
                    TeamsCapturedValues[BridgeAspectConfig.TeamForPercents[i]] = networkReader.ReadSingle();
            }
        }
    }
}
