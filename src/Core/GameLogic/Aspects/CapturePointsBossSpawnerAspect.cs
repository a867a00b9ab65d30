/*
 * Client-side countdown to a boss spawn, driven by server data. OnDeserializeAspect loads the
 * initial time and the spawned and alive flags. The two RPCs later restart the countdown or change
 * the alive flag. Update ticks only after StartAspect has run and while no boss is spawned. It
 * raises one spawn-info notice once fewer than 10 seconds remain, and sets the spawned flag at
 * zero, which stops the ticking until the next restart RPC. Both flag setters raise their change
 * events only when the value actually changes.
 */
using Core.Configs.FireConfigs;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;
using UnityEngine.Networking;
using Core.GameLogic.Configures;
using UnityHelpers;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Serialized pairing of a network object with a set of escape transforms, filled in the
    /// inspector through the teleports array.
    /// </summary>
    [Serializable]
    internal class TeleportsColliders
    {
        [SerializeField]
        internal NetworkObject TeleportObject;
        [SerializeField]
        internal Transform[] TeleportsEscapes;
    }

    public class CapturePointsBossSpawnerAspect : BaseNetworkAspect, IBossSpawnerAspect
    {
        public float RespawnTime { get; private set; }
        public bool IsBossSpawned
        {
            get { return isBossSpawned; }
            // The event fires before the field is stored, so a handler that reads IsBossSpawned
            // still sees the previous value.
            private set
            {
                if (isBossSpawned != value)
                {
                    OnSpawnedValueChanged?.Invoke(value);
                }
                isBossSpawned = value;
            }
        }
        public bool IsBossAlife
        {
            get { return isBossAlife; }
            // Unlike IsBossSpawned, the field is stored first, so handlers that read IsBossAlife
            // see the new value.
            private set
            {
                if (isBossAlife != value)
                {
                    isBossAlife = value;
                    OnBossAlifeValueChanged?.Invoke(isBossAlife);
                }
            }
        }
        public Action<bool> OnSpawnedValueChanged { get; set; }
        public Action<bool> OnBossAlifeValueChanged { get; set; }

		private bool isBossSpawned;
        private bool isBossAlife;

        private CapturePointsBossSpawnerConfig Config
        {
            get { return GetConfig<CapturePointsBossSpawnerConfig>(); }
        }

        [SerializeField] private TeleportsColliders[] teleports;

        /// <summary>
        /// One-shot gate for OnShowSpawnInfo, re-armed by each RpcSyncStartRespawn.
        /// </summary>
        private bool isAbleShowSpawnInfo = true;
        public Action OnShowSpawnInfo { get; set; }

        public override void StartAspect()
        {
            isStarted = true;
            base.StartAspect();
        }

        private bool isStarted;
        /// <summary>
        /// Example: if RespawnTime is 12, about 2 seconds later it drops below 10 and
        /// OnShowSpawnInfo fires once; when it reaches 0 or less, IsBossSpawned becomes true and
        /// the early return freezes the timer.
        /// </summary>
        private void Update()
        {
            if (!isStarted)
            {
                return;
            }
            if (IsBossSpawned)
            {
                return;
            }


            RespawnTime -= Time.deltaTime;
            if (isAbleShowSpawnInfo)
            {
                if (RespawnTime < 10)
                {
                    OnShowSpawnInfo?.Invoke();
                    isAbleShowSpawnInfo = false;
                }
            }
            if (RespawnTime <= 0)
            {
                IsBossSpawned = true;
            }
        }

        /// <summary>
        /// Only the initial state is read, in the order float, bool, bool, which must match the
        /// writer; later changes arrive through the RPCs instead.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
			if(isInitialState)
			{
                RespawnTime = reader.ReadSingle();
				IsBossSpawned = reader.ReadBoolean();
                IsBossAlife = reader.ReadBoolean();
			}
        }

        /// <summary>
        /// Restarts the countdown from the server's value, clears the spawned flag with its event,
        /// and allows the spawn notice again.
        /// </summary>
        [ClientRpc(channel = 2)]
        private void RpcSyncStartRespawn(float respawnTime)
        {
            RespawnTime = respawnTime;
            IsBossSpawned = false;
            isAbleShowSpawnInfo = true;
        }

        [ClientRpc(channel = 2)]
        private void RpcSyncBossAlifeState(bool state)
        {
            IsBossAlife = state;
        }

        public override void Release()
        {
        }
    }
}
