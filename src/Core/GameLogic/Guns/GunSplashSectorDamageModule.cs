using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// A melee or flame gun: each shot damages everyone within the damage range in front of the
    /// owner, up to DamageAngle either side of the direction and within the height reach.
    /// </summary>
    public class GunSplashSectorDamageModule : GunDamageModule
    {
        private readonly GunSplashSectorDamageModuleConfig config;

        public GunSplashSectorDamageModule(GunSplashSectorDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            this.config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
            var range = DamageRange.CurrentValue;
            SharedSingletons.Game.ModeData.ObjectsContainer.ForEach<IHealthAspect>(health =>
            {
                var target = health.Owner;
                if (!MathHelper.IsPointInsideDistance2D(Owner.Position, target.Position, range) ||
                    Mathf.Abs(target.Position.y - Owner.Position.y) > range * config.HeightScale ||
                    GunsHelper.GetAngleBetweenTargetAndFacingDirection(Owner, target, direction) > config.DamageAngle)
                {
                    return;
                }

                TryDealDamage(target);
            });
        }
    }
}
