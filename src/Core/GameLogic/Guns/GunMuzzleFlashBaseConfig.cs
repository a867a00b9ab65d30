/*
 * Base muzzle-flash asset holding a particle config, a playing mode and optional animation event
 * names, from which Create builds a GunMuzzleFlashBase for a gun visual. InObjectMuzzleFlashConfig
 * and CheckAffectorHealGunMuzzleFlashConfig inherit these fields and override Create to build
 * their own part types.
 */
using Core.GameLogic.Aspects;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;
using Core.Visual.Particles;
using UnityEngine.UI;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunMuzzleFlashBase",
    menuName = "Configs/GunsConfigs/MuzleFlashes/GunMuzzleFlashBase",
    order = 0)]
    public class GunMuzzleFlashBaseConfig : GunVisualPartBaseConfig
    {
        [SerializeField]
        [Tooltip("Мазл флеши спавниться от точки(внутри визуала оружия) с именем: MuzzleFlashSpawnPoint")]
        public ParticleConfig ParticleConfig;

        [SerializeField]
        [Tooltip("Определяет в каком режими проигрывается мазл флеш")]
        public GunMuzzleFlashPlayingType PlayingType;

        [SerializeField]
        public AnimationEvents AnimationEventNames;

        /// <summary>
        /// Pair of animation event names that are serialized together and shown as one group in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        public struct AnimationEvents
        {
            [SerializeField]
            public string PlayEvent;

            [SerializeField]
            public string StopEvent;

            /// <summary>
            /// True when at least one name is set. For example, only PlayEvent set gives true,
            /// while both null or empty gives false, so a single name is enough.
            /// </summary>
            public bool HasEvents => (!string.IsNullOrEmpty(PlayEvent) || !string.IsNullOrEmpty(StopEvent));
        }

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunMuzzleFlashBase(gun, this);
        }
    }
}
