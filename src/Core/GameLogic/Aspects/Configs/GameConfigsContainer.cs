/*
 * Single asset that collects the raycast, nav-mesh and cache helper configs with the arrays of
 * game object, affector, skill, upgrade, gun, perk, particle, hat and gun-skin configs. It has no
 * logic; callers read its public fields directly.
 */
using System;
using Core.Factories;
using Core.GameLogic.Aspects.Configs.External;
using Core.GameLogic.Configures.Upgrades;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Visual;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;
using UnityHelpers;

namespace Core.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "GameConfigsContainer", menuName = "Configs/GameConfigsContainer")]
    public class GameConfigsContainer : ScriptableObject
    {
        /// <summary>
        /// UsedImplicitly stops JetBrains analysis from flagging this field as unused.
        /// </summary>
        [SerializeField]
        [UsedImplicitly]
        public RaycastHelperConfig RaycastHelperConfig;

        [SerializeField]
        public NavMeshHelperConfig NavMeshHelperConfig;

        [SerializeField]
        public CachesContainerConfig CachesContainerConfig;

        [SerializeField]
        public GameObjectConfig[] GameObjectConfigs;

        [SerializeField]
        public AffectorConfig[] AffectorsConfigs;

        [SerializeField]
        public SkillConfig[] SkillsConfigs;

        [SerializeField]
        public UpgradesConfig[] UpgradesConfigs;

        [SerializeField]
        public GunConfig[] GunConfigs;

        [SerializeField]
        public CharacterPerkConfig[] PerkConfigs;

        [SerializeField]
        public ParticleConfig[] ParticleConfigs;

        [SerializeField]
        public HatConfig[] HatConfigs;

        [SerializeField]
        public GunSkinConfig[] GunSkinConfigs;
    }
}
