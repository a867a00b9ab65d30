/*
 * Muzzle-flash asset with only the inherited base fields. Its Create override builds an
 * InObjectMuzzleFlash instead of a GunMuzzleFlashBase.
 */
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "InObjectMuzzleFlash",
    menuName = "Configs/GunsConfigs/MuzleFlashes/InObjectMuzzleFlash",
    order = 0)]
    public class InObjectMuzzleFlashConfig : GunMuzzleFlashBaseConfig
    {
        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new InObjectMuzzleFlash(gun, this);
        }
    }
}
