/*
 * Muzzle-flash asset that derives directly from GunVisualPartBaseConfig rather than the base
 * muzzle-flash config, and holds a particle config and a personal offset config. Create builds an
 * OutsideMuzzleFlash for the gun visual.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "OutsideMuzzleFlash",
    menuName = "Configs/GunsConfigs/MuzleFlashes/OutsideMuzzleFlash",
    order = 0)]
    public class OutsideMuzzleFlashConfig : GunVisualPartBaseConfig
    {
        [SerializeField]
        public ParticleConfig Particle;

        [SerializeField]
        public PersonalOffsetConfig OffcetsConfig;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new OutsideMuzzleFlash(gun, this);
        }
    }
}
