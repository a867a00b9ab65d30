/*
 * Asset for muzzle-flash hit effects, holding a shot period, an array of blood configs and a blood
 * search type. Create passes all of these to a GunMuzzleFlashHit built for the gun visual.
 */
using Core.GameLogic.Aspects;
using Core.Visual.Guns;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunMuzzleFlashHitConfig",
    menuName = "Configs/GunsConfigs/MuzleFlashes/HitMuzzleFlashes",
    order = 1)]
    public class GunMuzzleFlashHitConfig : GunVisualPartBaseConfig
    {
        [SerializeField]
        public float ShotPeriod;

        /// <summary>
        /// The element type is nested in BloodVisualAspect and is reached through the Aspects
        /// namespace relative to Core.GameLogic.
        /// </summary>
        [SerializeField]
        public Aspects.BloodVisualAspect.BloodConfig[] BloodConfig;

        [SerializeField]
        public SearchTypeBlood SearchTypeBlood;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunMuzzleFlashHit(this, gun);
        }
    }
}
