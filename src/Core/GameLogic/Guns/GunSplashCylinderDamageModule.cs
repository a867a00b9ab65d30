using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// An area gun: each shot damages everyone inside a vertical cylinder whose radius is the
    /// damage range, centred CylinderOffcet ahead of the owner along the direction, and within the
    /// height reach.
    /// </summary>
    public class GunSplashCylinderDamageModule : GunDamageModule
    {
        private readonly GunSplashCylinderDamageModuleConfig config;

        public GunSplashCylinderDamageModule(GunSplashCylinderDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            this.config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
            var range = DamageRange.CurrentValue;
            var flatDirection = new Vector3(direction.x, 0f, direction.z).normalized;
            var centre = Owner.Position + flatDirection * config.CylinderOffcet;
            SharedSingletons.Game.ModeData.ObjectsContainer.ForEach<IHealthAspect>(health =>
            {
                var target = health.Owner;
                if (!MathHelper.IsPointInsideDistance2D(centre, target.Position, range) ||
                    Mathf.Abs(target.Position.y - centre.y) > range * config.HeightScale)
                {
                    return;
                }

                TryDealDamage(target);
            });
        }
    }
}
