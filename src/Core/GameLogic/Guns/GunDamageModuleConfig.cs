using Core.ComplexValue;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// How a gun deals its damage; Create makes the module for one gun.
    /// </summary>
    [System.Serializable]
    public abstract class GunDamageModuleConfig : UnionConfig
    {
        /// <summary>
        /// Damage of one shot before modifiers; its base value is what the upgrades grow.
        /// </summary>
        public ComplexFloatData Damage;

        public ComplexFloatData DamageRange = new ComplexFloatData { BaseValue = 10f };

        public abstract GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator);
    }
}
