using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Projectile module for lobbed shots (angle and impulse from GunGravityDamageModuleConfig).
    /// As for GunProjectileDamageModule, the projectile is thrown by the match server, so a shot
    /// adds no work here; the typed config is kept for its fields.
    /// </summary>
    public class GunGravityDamageModule : GunProjectileBaseDamageModule
    {
        private readonly GunGravityDamageModuleConfig Config;

        public GunGravityDamageModule(GunGravityDamageModuleConfig config, IGun gun, GameObjects.IGameObject owner,
            float damageModificator) : base(config, gun, owner, damageModificator)
        {
            Config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
