/*
 * Asset that adds a destination type and a flight type to the inherited projectile fields. Create
 * builds a GunProjectileDamageModule for a gun, an owner and a damage modifier.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "GunProjectileDamageModuleConfig", menuName = "Configs/GunsConfigs/DamageModules/Projectile", order = 1)]
    public class GunProjectileDamageModuleConfig : GunProjectileBaseDamageModuleConfig
    {
        [SerializeField]
        public ProjectileDestinationType DestinationType;

        [SerializeField] 
        public ProjectileFlightType ProjectileFlightType;

        /// <summary>
        /// Each call makes a new module, and every module built from this asset holds a reference
        /// to the same asset.
        /// </summary>
        public override GunDamageModule Create(IGun gun, GameObjects.IGameObject owner,float damageModificator)
        {
            return new GunProjectileDamageModule(this, gun, owner,damageModificator);
        }
    }
}
