/*
 * Editor-created asset holding the tuning for a hook ultimate: the hook projectile and its reach,
 * the hit radius, damage and targeting filter, the timeouts of each phase, and the particles,
 * skills and animation key tied to it. It is the config side of the generic aspect base paired
 * with RacoonRobotUltAspect.
 */
using System;
using Core.ComplexValue;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects.Actions;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable, CreateAssetMenu(fileName = "RacoonRobotUltAspect", menuName = "Configs/AspectConfigs/Other/RacoonRobotUltAspect")]
    public class RacoonRobotUltAspectConfig : AspectConfigBase<IRacoonRobotUltAspect, RacoonRobotUltAspect>
    {
        [Header("Hook Options")]
        [SerializeField]
        public GameObjectConfig HookProjecile;

        [SerializeField]
        public float HookLength;

        [SerializeField]
        public float HookRadius;

        [SerializeField]
        public float HookAngle;

        /// <summary>
        /// Where the hook is launched from, relative to the owner.
        /// </summary>
        public Vector3 HookLounchPointOffset;

        [Header("Damage Options")]
        [SerializeField]
        public float HitRadius;

        [SerializeField]
        public ComplexFloatData HitDamage;

        [SerializeField]
        public int GhostLayerIndex;

        [SerializeField, SerializeFieldName("CorpseTypeGeneratorConfig", "типы корпсов, при нанесении дамаги")]
        public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;

        [Tooltip("Таргетиг конфиг - позволяющий просеивать тех кто получит урон")]
        public TargetingConfig TargetingConfig;

        [Header("Timing")]
        [SerializeField]
        public float HookFlyingTimeout;

        [SerializeField]
        public float HookWaitAfterTimeout;

        [SerializeField]
        public float SubjectFlyingTimeout;

        [SerializeField]
        public float StunAfterTimeout;

        [SerializeField]
        public bool AbsoluteTime;

        [Header("Display")]
        public ParticleConfig OnMovement;

        /// <summary>
        /// Unity does not serialize private fields without SerializeField, so these three keep
        /// their initializer values and cannot be set per asset.
        /// </summary>
        private float DEFAULT_HEIGHT = 1.5f;

        private float BACK_HOOK_POINT = 1f;

        private float FIND_NAVMESH_RANGE = 3f;

        public SkillConfig MovedEndSkill;

        public SkillConfig SelfSkill;

        public string HookAnimationKey;

        /// <summary>
        /// Sets defaults for a newly created asset: hook length 10, hook angle 15, base hit damage
        /// 200 and a launch point one unit up. Values saved in an existing asset replace these on
        /// load. Fields not set here, such as HookRadius, HookWaitAfterTimeout and GhostLayerIndex,
        /// start at zero.
        /// </summary>
        public RacoonRobotUltAspectConfig()
        {
            HookLength = 10f;
            HookAngle = 15f;
            HookLounchPointOffset = Vector3.up;
            HitRadius = 2f;
            HitDamage = new ComplexFloatData
            {
                BaseValue = 200f
            };
            HookFlyingTimeout = 1f;
            SubjectFlyingTimeout = 1f;
            StunAfterTimeout = 0.5f;
        }
    }
}
