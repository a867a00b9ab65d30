/*
 * Asset for the heating to-target module: minimum and maximum damage, a tick length, per-tick
 * heating and cooling steps, and a delay before cooling starts. Create builds a
 * GunToTargetHeatingDamageModule, which reads all of these fields.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
    fileName = "GunToTargetHeatingDamageModuleConfig",
    menuName = "Configs/GunsConfigs/DamageModules/GunToTargetHeatingDamageModuleConfig",
    order = 1)]
    public class GunToTargetHeatingDamageModuleConfig : GunToTargetDamageModuleConfig
    {
        [SerializeField, Tooltip("минимальное значение пушки - без разогрев")] 
        public float MinDamage;

        [Tooltip("Максимальное значение, до которого можно разогреться")]
        [SerializeField] 
        public float MaxDamage; 

        /// <summary>
        /// This interval is used for both heating and cooling. If it is zero or less, a step
        /// happens on every Update that reaches a countdown check.
        /// </summary>
        [SerializeField, Tooltip("Время раз в которое будет спадать нагрев или набираться")]
        public float Tick;

        [SerializeField, Tooltip("значение на которое пушка будет нагреваться за один Tick")]
        public float ValuePerHeatingTick;

        [SerializeField, Tooltip("значение на которое пушка будет остывать за один Tick")]
        public float ValuePerTickFreeze;

        [SerializeField, Tooltip("делей до начала снижения урона")]
        public float DelayToDecrease;

        public override GunDamageModule Create(IGun gun, GameObjects.IGameObject owner, float damageModificator)
        {
            return new GunToTargetHeatingDamageModule(this, gun, owner, damageModificator);
        }
    }
}
