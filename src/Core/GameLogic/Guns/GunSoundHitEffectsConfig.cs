using Core.Groups;
using Core.Sounds;
using Core.Visual.Guns;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Sounds of a gun's shots landing: a ray along the shot finds what it hits, and the sound of
    /// the first group that the hit object belongs to plays at the hit point, later the farther it
    /// is.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(
        fileName = "GunSoundHitEffectsConfig",
        menuName = "Configs/GunsConfigs/Sound/HitEffects",
        order = 2)]
    public class GunSoundHitEffectsConfig : GunVisualPartBaseConfig
    {
        /// <summary>
        /// Seconds between hit sounds while firing (unless IsTypeShotAtEvent).
        /// </summary>
        public float ShotPeriod = 0.1f;

        /// <summary>
        /// Seconds between hit checks while firing (unless IsTypeCheckOnShot).
        /// </summary>
        public float CheckPeriod = 0.1f;

        /// <summary>
        /// Check what is hit at each shot instead of on CheckPeriod.
        /// </summary>
        public bool IsTypeCheckOnShot;

        /// <summary>
        /// Play at each Shoot phase of the gun instead of on ShotPeriod.
        /// </summary>
        public bool IsTypeShotAtEvent;

        /// <summary>
        /// Seconds of delay per unit of distance to the hit.
        /// </summary>
        public float DistanceDelay;

        /// <summary>
        /// How far the ray reaches; zero or less uses the gun's damage range.
        /// </summary>
        public float CheckDistance;

        public ColliderSoundGroup[] GroupsSounds = new ColliderSoundGroup[0];

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunSoundHitEffects(this, gun);
        }

        /// <summary>
        /// The sound for hits on objects of the given groups.
        /// </summary>
        [System.Serializable]
        public class ColliderSoundGroup
        {
            public TargetingGroupsConfig TargetingGroup;
            public AudioClipInfo Audio;
        }
    }
}
