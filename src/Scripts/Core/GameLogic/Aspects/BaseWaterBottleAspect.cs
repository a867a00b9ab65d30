/*
 * The shared base for networked water bottle aspects, holding the bottle's state and its capture
 * progress. Setting WaterBottleState raises OnStateChanged only when the value really changes.
 * Subclasses call DeserializeLogic from their own deserialization hook, which fills in capture
 * progress from the network stream. They also implement SyncWaterStateLogic to send a new state
 * byte onward. The maximum progress comes from the config's capture time unless a subclass
 * overrides MaxCaptureProgress.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    public abstract class BaseWaterBottleAspect : BaseNetworkAspect, IWaterBottleAspect
    {
        private DeathMatchMode deathMatchMode;

        private WaterBottleAspectConfig Config => GetConfig<WaterBottleAspectConfig>();

        public WaterBottleState WaterBottleState
        {
            get { return waterBottleState; }
            protected set
            {
                // Assigning the current state again does nothing, so listeners hear only real
                // transitions.
                if (waterBottleState == value) return;
                
                waterBottleState = value;
                OnStateChanged?.Invoke(waterBottleState);
            }
        }

        public Action<WaterBottleState> OnStateChanged { get; set; }

        public Action OnRelease { get; set; }
        
        public float CurrentCaptureProgress
        {
            get { return currentCaptureProgress; }
            private set { currentCaptureProgress = value; }
        }

        public virtual float MaxCaptureProgress => Config.CaptureBottleTime;
        
        public void SetForceCollectible()
        {
            WaterBottleState = WaterBottleState.ForceCollectible;
        }

        /// <summary>
        /// An initial snapshot holds the progress float with no mask. A later update starts with a
        /// mask byte, and a float follows only when bit 1 is set, so the reads must keep this
        /// order.
        /// </summary>
        protected void DeserializeLogic(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                CurrentCaptureProgress = reader.ReadSingle();
                return;
            }

            var mask = reader.ReadByte();
            if (IsBitSerialized(captureProgressBit, mask))
            {
                CurrentCaptureProgress = reader.ReadSingle();
            }
        }

        protected void Update()
        {
        }

        public override void Release()
        {
            // Only notifies OnRelease subscribers; nothing else is torn down here.
            OnRelease?.Invoke();
        }

        protected abstract void SyncWaterStateLogic(byte newState);

        public WaterBottleState waterBottleState;
        
        public int objectsInsideCount;

        private float currentCaptureProgress;
        private byte networkMask;
        private const byte captureProgressBit = 1;
    }
}
