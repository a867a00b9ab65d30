using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.Sounds;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Visual
{
    /// <summary>
    /// How a skill looks and sounds: the effect while it is cast and when it is used, the cast
    /// animation, and the sounds of the cast start, the cast loop and the use.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "SkillVisualConfig", menuName = "Configs/SkillsConfigs/SkillVisualConfig")]
    public class SkillVisualConfig : UnionConfig
    {
        public ParticleConfig CastParticle;
        public SpawnParticleType SpawnParticleForCast;

        public ParticleConfig SkillUseParticle;
        public SpawnParticleType SpawnParticleForSkillUse;

        public SimpleAnimationsSetConfig CastAnimationSet;

        /// <summary>
        /// The gun is hidden while the skill is cast.
        /// </summary>
        public bool HideWeapon;

        public AudioClipInfo OnCastSound;
        public ProccesAudioClipInfo CastLoopSound;
        public AudioClipInfo OnUseSound;
    }
}
