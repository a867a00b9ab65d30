/*
 * Abstract projectile damage-module settings: a projectile object config and two context-write
 * flags. Subclasses supply Create.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;


namespace Core.GameLogic.Guns
{
    public abstract class GunProjectileBaseDamageModuleConfig : GunDamageModuleConfig
    {
        [SerializeField] 
        public GameObjectConfig ProjectileConfig;

        [SerializeField]
        public bool WriteToContextDamage;

        [SerializeField]
        public bool WriteToContextSplashDamage;
    }
}
