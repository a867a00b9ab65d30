/*
 * Serialized settings for energy skills, created as assets from the energy skill menu. Create
 * hands this whole config and the owner to a new SkillEnergy.
 */
using System;

using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;

using UnityEngine;

namespace Core.GameLogic.Configures
{
    [Serializable]
    [CreateAssetMenu(menuName = "Configs/SkillConfigs/Energy Skill", fileName = "SkillEnergy.skill.asset")]
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Конфиг для скилов использующих энергию.")]
    public class SkillEnergyConfig : SkillConfig
    {
        /// <summary>
        /// The defaults of 1 per second and 0.02 per point of incoming or applied damage apply to
        /// newly created assets. Values saved in an asset replace them.
        /// </summary>
        [SerializeField, SerializeFieldName("Energy Per Second", "Сколько энергии накапливается за секунду")] public float EnergyPerSecond = 1;

        [SerializeField, Tooltip("Начисляет за каждую еденицу. Есть ещё вариант ппросто ускоряющий, вне зависимости от обьёма- надо ли?"),
            SerializeFieldName("Energy Per Incomin Damage", "Начисляет за каждую еденицу. Есть ещё вариант ппросто ускоряющий, вне зависимости от обьёма- надо ли?")] 
        public float EnergyPerIncominDamage = 0.02F;

        [SerializeField] public float EnergyPerAppliedDamage = 0.02F;

        /// <summary>
        /// Initialized with a BaseValue of 1 for new assets.
        /// </summary>
        public ComplexFloatData EnergyModificator = new ComplexFloatData {BaseValue = 1};

        [SerializeField] public bool CumulateInMorphing = false;

        public override ISkill Create(IGameObject owner)
        {
            return new SkillEnergy(this, owner);
        }
    }
}
