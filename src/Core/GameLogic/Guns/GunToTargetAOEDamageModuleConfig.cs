/*
 * Asset that adds AOE settings (a damage mode, a value and a radius) to the to-target
 * damage-module settings. Create builds a GunToTargetAOEDamageModule for a gun, an owner and a
 * damage modifier.
 */
using UnityEngine;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunToTargetAOEDamageModule",
    menuName = "Configs/GunsConfigs/DamageModules/To Target with AOE DamageModule",
    order = 1)]
    public class GunToTargetAOEDamageModuleConfig : GunToTargetDamageModuleConfig
    {
        [Tooltip("Каким образом считать урон от АОЕ")]
        [SerializeField] 
        public AOEDamageMode AoeDamageMode;

        /// <summary>
        /// Percent is the only member, so every asset stores this field as Unity's serialized
        /// integer 0.
        /// </summary>
        public enum AOEDamageMode
        {
            Percent,
        }

        [Tooltip("Значение для просчёта. Если процент то 0-1f (это 0-100%).")]
        [SerializeField]
        public float DamgeValue;

        [Tooltip("Радиус АОЕ")]
        [SerializeField]
        public float AOERadius;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunToTargetAOEDamageModule(this, gun, owner,damageModificator);
        }
    }
}
