/*
 * Asset type pairing the boss spawner aspect interface with the capture-points implementation,
 * referencing boss, bonus, particle and skill configs plus timing and radius values.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Configs.FireConfigs
{
    [CreateAssetMenu(menuName = "Configs/AspectConfigs/BossSpawners/CapturePointsBossSpawnerConfig",
        fileName = "CapturePointsBossSpawnerConfig")]
    [System.Serializable]
    public class CapturePointsBossSpawnerConfig : AspectConfigBase<IBossSpawnerAspect,
        CapturePointsBossSpawnerAspect>
    {
        [SerializeField]
        public GameObjectConfig BossConfig;
        [SerializeField]
        public GameObjectConfig BonusConfig;

        /// <summary>
        /// StartRespawnDelay defaults to 3.0; RespawnDelay and Radius stay 0 until set in the
        /// Inspector.
        /// </summary>
        [SerializeField]
        public float StartRespawnDelay = 3.0f;
        [SerializeField]
        public float RespawnDelay;
        [SerializeField]
        public float Radius;

        [SerializeField]
        public ParticleConfig ParticleConfig;

        [SerializeField]
        public SkillConfig SkillConfig;
    }
}
