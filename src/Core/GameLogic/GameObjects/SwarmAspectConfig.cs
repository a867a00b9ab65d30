/*
 * Editable settings of the SwarmAspect projectile aspect: search and grouping radii, the attack
 * effect, a targeting filter, damage period and power, hover placement, and the corpse types used
 * on damage. SwarmAspect reads it through GetConfig.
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
    [CreateAssetMenu(fileName = "SwarmAspect", menuName = "Configs/AspectConfigs/Other/SwarmAspect")]
    [System.Serializable]
    public class SwarmAspectConfig : AspectConfigBase<ISwarmAspect, SwarmAspect>
    {
        [Space]
        [Header("Custom Options")]
        public float TargetFindRadius = 10;
        public float MussRadius = 2;
        public float BasedUnitRadius = 15;
        /// <summary>
        /// Spawned on the projectile's visual root when the aspect starts.
        /// </summary>
        public ParticleConfig TargetAttackEffect;

        [SerializeField]
        [Tooltip("Таргетиг конфиг - позволяющий просеивать тех кто получит урон")]
        public TargetingConfig TargetingConfig;

        [Header("Damage")]
        public float DamagePerioad = 1;
        public ComplexFloatData DamagePower = new ComplexFloatData() { BaseValue = 30f };

        [Header("Position")]
        public float HeightPosition = 3;
        public float TargetDistance = 1;

        [Tooltip("Смещение атаки для нацеленной цели")]
        public Vector3 TargetAttackOffset = Vector3.up;

        [SerializeField]
        [SerializeFieldName("CorpseTypeGeneratorConfig", "типы корпсов, при нанесении дамаги")]
        public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;
    }
}
