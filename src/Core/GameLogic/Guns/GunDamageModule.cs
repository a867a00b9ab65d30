using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Deals a gun's damage: MakeShoot fires one shot in a direction, Update runs each frame.
    /// Damage is the config's damage times the damage modifier.
    /// </summary>
    public abstract class GunDamageModule
    {
        protected IGun Gun { get; }
        protected IGameObject Owner { get; }

        protected ComplexFloatValue DamageModificatorValue { get; } = new ComplexFloatValue(1f, false);
        protected ComplexFloatValue DamageRange { get; } = new ComplexFloatValue(0f, false);

        private readonly float baseDamage;

        protected float Damage => baseDamage * DamageModificatorValue.CurrentValue;

        protected GunDamageModule(GunDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
        {
            Gun = gun;
            Owner = owner;
            baseDamage = config.Damage.BaseValue;

            DamageModificatorValue.InitializeValue(new ComplexFloatData { BaseValue = damageModificator }, owner.UserId);
            config.DamageRange.InitializeValue(DamageRange, owner.UserId);
        }

        public abstract void MakeShoot(Vector3 direction);

        public virtual void Update(bool isFiring)
        {
        }

        /// <summary>
        /// The first collider that a shot in the direction hits within the damage range, cast from
        /// the owner's collider centre (its position when it has none) against the fire mask; null
        /// when nothing is hit.
        /// </summary>
        protected Collider GetRaycastResult(Vector3 direction)
        {
            var origin = Owner.Collider != null ? Owner.Collider.bounds.center : Owner.Position;
            RaycastHit hit;
            if (Physics.Raycast(origin, direction, out hit, DamageRange.CurrentValue,
                SharedSingletons.ConfigsContainer.Configs.RaycastHelperConfig.FireBaseMask))
            {
                return hit.collider;
            }

            return null;
        }

        /// <summary>
        /// Deals the shot's damage to the target when it is not the owner, is in another team than
        /// the owner's, and no targeting exclusion of the gun holds for it.
        /// </summary>
        protected void TryDealDamage(IGameObject target)
        {
            if (target == null || target.Equals(Owner))
                return;

            var ownerTeam = Owner.GetActiveAspect<ITeamAspect>();
            var targetTeam = target.GetActiveAspect<ITeamAspect>();
            if (ownerTeam == null || targetTeam == null || targetTeam.Team == ownerTeam.Team)
                return;

            if (!ValidateTargetingConfig(target))
                return;

            target.GetActiveAspect<IHealthAspect>()?.DealDamage(Damage);
        }

        /// <summary>
        /// False when one of the gun's targeting exclusions holds for the target.
        /// </summary>
        protected bool ValidateTargetingConfig(IGameObject target)
        {
            var exclusions = Gun.GunConfig?.TargetingConfig?.TargetingExcludingConditions;
            if (exclusions == null)
                return true;

            foreach (var condition in exclusions)
            {
                if (condition != null && condition.GetCondition(Owner, target))
                    return false;
            }

            return true;
        }
    }
}
