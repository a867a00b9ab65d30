using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Muzzle flash asset of a heal gun: the plain flash plus the beam effect drawn to the target.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "HealGunMuzzleFlash",
    menuName = "Configs/GunsConfigs/MuzleFlashes/HealGunMuzzleFlash",
    order = 0)]
    public class HealGunMuzzleFlashConfig : GunMuzzleFlashBaseConfig
    {
        public Core.Visual.Particles.ParticleConfig HealGunFxConfig;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new HealGunMuzzleFlash(gun, this);
        }
    }
}
