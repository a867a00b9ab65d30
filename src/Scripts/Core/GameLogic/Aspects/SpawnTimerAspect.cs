/*
 * Counts down a spawn delay on a networked object and reports through OnChangeInProgress whether
 * the countdown is running. The time starts from the config's delay once all aspects have started
 * and falls by the frame time in Update. It can be overwritten by an RPC or by the initial
 * snapshot. IsInProgress is derived from the time and fires only on a real change.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;
using Debug = Core.Debug;

namespace Scripts.Core.GameLogic.Aspects
{
    
    [NetworkAspectProcessor(new[]
        {GameObjectType.Unit, GameObjectType.SceneObject, GameObjectType.Projectile})]
        
    public class SpawnTimerAspect : BaseNetworkAspect, ISpawnTimerAspect
    {
        private SpawnTimerAspectConfig Config => GetConfig<SpawnTimerAspectConfig>();
        
        private readonly List<IGameObject> spawnedObjects = new List<IGameObject>();

        private float currentTime;
        private bool isInProgress;
        
        public bool IsInProgress
        {
            get { return isInProgress; }
            private set
            {
                if (value == isInProgress) return;

                isInProgress = value;
                OnChangeInProgress?.Invoke(value);
            }
        }
        
        public Action<bool> OnChangeInProgress { get; set; }
        
        public float CurrentTime 
        {
            get { return currentTime; }
            private set
            {
                if (currentTime == value) return;

                currentTime = value;
                // Any positive time counts as running, and Update keeps subtracting below zero.
                // For example, 0.05 minus a 0.1 frame gives -0.05, which turns IsInProgress off.
                IsInProgress = currentTime > 0;
            }
        }
        
        public override void AllAspectsStarted()
        {
            CurrentTime = Config.StartDelay;
        }

        public override void Release()
        {
            // Backing fields are written directly, so releasing raises no OnChangeInProgress.
            currentTime = 0;
            isInProgress = false;
        }

        [UsedImplicitly]
        protected void Update()
            => CurrentTime -= Time.deltaTime;


        [ClientRpc(channel = 2)]
        protected void RpcTimerSynch(float value)
        {
            CurrentTime = value;
        }
        
        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState)
            {
                CurrentTime = networkReader.ReadSingle();
            }
        }
    }
}
