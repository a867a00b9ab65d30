/*
 * Asset config for a spawner aspect: it holds which object config to spawn, the timing mode, a
 * start delay and an interval between spawns, plus flags for singleton spawning, timed destruction
 * and team copying.
 */
using Core.Configs;
using Core.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SpawnTimerAspectConfig", menuName = "Configs/AspectConfigs/Spawners/SpawnTimerAspect")]
    [System.Serializable]
    public class SpawnTimerAspectConfig : AspectConfigBase<ISpawnTimerAspect, SpawnTimerAspect>
    {
        [System.Serializable]
        public enum SpawnTimerType
        {
            /// <summary>
            /// Unity stores this enum by its number, so changing these values changes what existing
            /// assets load as.
            /// </summary>
            LoopSpawn = 0,
            StartAfterDestroy = 10
        }

        #region SerializeFields

        [SerializeField]
        public SpawnTimerType SpawnType;

        [SerializeField]
        public GameObjectConfig ObjectForSpawn;

        [SerializeField]
        public float StartDelay = 10f;

        [SerializeField]
        public float DelayBetweenSpawns = 30f;

        /// <summary>
        /// There is no SerializeField attribute, but Unity still serializes this because it is a
        /// public bool field.
        /// </summary>
        public bool SingletonObject;

        public bool DestroyObjectsWithTimer;
        
        [SerializeField]
        public bool CopyTeam;

        #endregion
    }
}
