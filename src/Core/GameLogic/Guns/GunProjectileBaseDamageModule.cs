/*
 * Abstract base for modules whose config is a projectile-base config; only subclasses can
 * construct it.
 */
namespace Core.GameLogic.Guns
{
    using System.Runtime.CompilerServices;
    using Core.GameLogic.GameObjects;
    using UnityEngine;

    public abstract class GunProjectileBaseDamageModule : GunDamageModule
    {
        /// <summary>
        /// Private and readonly, so it is set once in the constructor and is not visible to
        /// subclasses.
        /// </summary>
        private readonly GunProjectileBaseDamageModuleConfig Config;

        protected GunProjectileBaseDamageModule(GunProjectileBaseDamageModuleConfig config, IGun gun, Core.GameLogic.GameObjects.IGameObject owner, float damageModificator) 
            : base(config, gun, owner, damageModificator)
        {
            this.Config = config;
        }
    }
}
