/*
 * Holds the editable settings of HogUltAspect: the rocket projectile to spawn, a targeting filter,
 * spawn timing and placement values, and the size and forward offset of the damage zone. The
 * generic arguments bind it to IHogUltAspect and HogUltAspect, and HogUltAspect reads it back
 * through GetConfig.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using Core.Configs.TargetingSystem;
using Core.ComplexValue;
using Core.Visual.Particles;
using UnityHelpers.NetworkExtension;
using UnityHelpers.Collections;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// The asset menu entry lets instances of this config be created from the Unity editor under
    /// the given menu path.
    /// </summary>
    [CreateAssetMenu(fileName = "HogUltAspect", menuName = "Configs/AspectConfigs/Other/HogUltAspect")]
    [System.Serializable]
    public class HogUltAspectConfig : AspectConfigBase<IHogUltAspect, HogUltAspect>
    {
        [Header("Custom Options")][Space]
        public GameObjectConfig RocketProjectile;

        [Tooltip("Таргетиг конфиг - позволяющий просеивать тех кто получит урон")]
        public TargetingConfig TargetingConfig;

        [Header("Spawning")]
        public float RocketSpawningStartTimeout = 1f;
        /// <summary>
        /// Default of 4; the rocket spawn values below default to 1.5, 2 and 1.
        /// </summary>
        public float RocketPerSecond = 4;
        public float RocketDistanceSpawn = 1.5f;
        public float RocketHeightSpawn = 2f;
        public float RocketRadiusSpawn = 1f;

        [Header("Targeting")]
        [Tooltip("Зона поражения, её размер. Расстояние перед игроком.")]
        public float ZoneOfDefeatRange = 5f;

        [Tooltip("Зона поражения, её размер в ширину.")]
        public float ZoneOfDefeatWidth = 5f;

        [Tooltip("Размещение зоны поражение относительно игрока вперёд (или назад, если значение отрицательное)")]
        public float ZoneOfDefeatOffset = 1f;

        [Tooltip("Через столько выстрелов может быть выбрана цель снова, если по ней был произведён залп один раз")]
        public int TargetAgainCount = 3;
    }
}
