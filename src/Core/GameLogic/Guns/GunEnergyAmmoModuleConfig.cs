using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Marks a gun whose ammo is energy that the UI shows as a bar rather than as bullets.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "GunEnergyAmmoModuleConfig", menuName = "Configs/GunsConfigs/AmmoModules/GunEnergyAmmoModuleConfig")]
    public class GunEnergyAmmoModuleConfig : UnionConfig
    {
    }
}
