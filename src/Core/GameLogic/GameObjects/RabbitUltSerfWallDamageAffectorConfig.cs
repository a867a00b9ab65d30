/*
 * Inspector-editable settings for the serf wall damage affector: a damage on entry with base 150,
 * a repeated damage with base 50, a tick interval of 1 second by default, and a corpse type
 * generator tied to dealing damage.
 */
using System;
using UnityEngine;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.ComplexValue;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "WallDamageAffectorConfig", menuName = "Configs/AffectorsConfigs/Ultimates/Rabbit/WallDamageAffectorConfig")]
    public class RabbitUltSerfWallDamageAffectorConfig : AffectorConfig
    {
        [Header("Custom: ")]
        [SerializeField]
        [SerializeFieldName("Damage", "Наносимый урон при входе")]
        public ComplexFloatData DamageEnter = new ComplexFloatData() { BaseValue = 150 };
        [SerializeField]
        [SerializeFieldName("Damage", "Наносимый урон время от времени")]
        public ComplexFloatData DamageTick = new ComplexFloatData() { BaseValue = 50 };
        [SerializeField]
        [SerializeFieldName("Time Tick", "Время, раз в которое будет наносится урон")]
        public float TimeTick = 1f;

        [SerializeField]
        [SerializeFieldName("CorpseTypeGeneratorConfig", "типы корпсов, при нанесении дамаги")]
        public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;

        /// <summary>
        /// The owner argument is not passed on; each call returns a fresh affector built around
        /// this same config instance.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new RabbitUltSerfWallDamageAffector(this);
        }
    }
}
