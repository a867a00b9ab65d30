using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// A shotgun-like gun: each shot fires BulletsPerShoot rays fanned evenly across SpreadingAngle
    /// around the aim direction, each also turned by the long-range spread.
    /// </summary>
    public class GunMultiLongRangeDamageModule : GunLongRangeDamageModule
    {
        private readonly GunMultiLongRangeDamageModuleConfig config;

        public GunMultiLongRangeDamageModule(GunMultiLongRangeDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            this.config = config;
        }

        /// <summary>
        /// One bullet goes straight along the direction; with 3 bullets and 90 degrees they go at
        /// -45, 0 and 45.
        /// </summary>
        public override void MakeShoot(Vector3 direction)
        {
            for (var i = 0; i < config.BulletsPerShoot; i++)
            {
                var angle = config.BulletsPerShoot > 1
                    ? -config.SpreadingAngle / 2f + config.SpreadingAngle * i / (config.BulletsPerShoot - 1)
                    : 0f;
                var bulletDirection = Quaternion.AngleAxis(angle, Vector3.up) * direction;
                ShootRay(MathHelper.SpreadHoriontal(bulletDirection, config.SpreadAngel));
            }
        }
    }
}
