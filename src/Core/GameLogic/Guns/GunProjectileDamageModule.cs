/*
 * Projectile damage module that forwards its config, gun, owner and damage modifier to
 * GunProjectileBaseDamageModule and keeps the typed config.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public class GunProjectileDamageModule : GunProjectileBaseDamageModule
    {
        /// <summary>
        /// The field keeps the concrete config type, so DestinationType and ProjectileFlightType
        /// can be read without a cast.
        /// </summary>
        private readonly GunProjectileDamageModuleConfig Config;

        public GunProjectileDamageModule(GunProjectileDamageModuleConfig config, IGun gun, GameObjects.IGameObject owner,
            float damageModificator) : base(config, gun, owner, damageModificator)
        {
            Config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
