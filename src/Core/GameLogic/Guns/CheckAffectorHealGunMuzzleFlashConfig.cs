/*
 * Editor-created asset that adds an affector config and a heal-gun particle config to the
 * inherited muzzle-flash settings. Create builds a CheckAffectorHealGunMuzzleFlash for the gun
 * visual and passes the asset itself, so the part can read all of these fields.
 */
using Core.GameLogic.GameObjects;
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "CheckAffectorHealGunMuzzleFlash",
    menuName = "Configs/GunsConfigs/MuzleFlashes/CheckAffectorHealGunMuzzleFlash",
    order = 0)]
    public class CheckAffectorHealGunMuzzleFlashConfig : GunMuzzleFlashBaseConfig
    {
        public AffectorConfig AffectorConfig;
        public Core.Visual.Particles.ParticleConfig HealGunFxConfig;
        
        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new CheckAffectorHealGunMuzzleFlash(gun, this);
        }
    }
}
