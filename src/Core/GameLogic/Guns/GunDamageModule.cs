using Core.ComplexValue;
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
            baseDamage = config.Damage;

            DamageModificatorValue.InitializeValue(new ComplexFloatData { BaseValue = damageModificator }, owner.UserId);
            config.DamageRange.InitializeValue(DamageRange, owner.UserId);
        }

        public abstract void MakeShoot(Vector3 direction);

        public virtual void Update(bool isFiring)
        {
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
