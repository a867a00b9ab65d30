using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// A long-range gun: each shot is one ray, turned by a random horizontal spread, that damages
    /// what it hits first.
    /// </summary>
    public class GunLongRangeDamageModule : GunDamageModule
    {
        private readonly GunLongRangeDamageModuleConfig config;

        public GunLongRangeDamageModule(GunLongRangeDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            this.config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
            ShootRay(MathHelper.SpreadHoriontal(direction, config.SpreadAngel));
        }

        protected void ShootRay(Vector3 direction)
        {
            var hit = GetRaycastResult(direction);
            if (hit != null)
            {
                TryDealDamage(hit.GetComponent<IGameObject>());
            }
        }
    }
}
