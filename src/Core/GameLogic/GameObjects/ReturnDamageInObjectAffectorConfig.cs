/*
 * Asset-menu config for returning part of the damage to an object. It holds a percentage,
 * conditions that must hold for damage to be dealt, a health-percentage gate, a radius with a 2D
 * flag, and a corpse-type generator. CreateAffector returns a new ReturnDamageInObjectAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ReturnDamageInObjectAffector", menuName = "Configs/AffectorsConfigs/Other/ReturnDamageInObjectAffector")]
    [SerializeConfigInfo("Возвращаем какуе-то часть дамаги объекту")]
    public class ReturnDamageInObjectAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("PercentOfReturnDamage", "процент дамаги который мы будем наносить объекту")]
        [SerializeField]
        public float PercentOfReturnDamage;
        
        [SerializeField]
        [SerializeFieldName("Condition Config", "Условие, при выполнении которого будет наноситься дамаг")]
        public ConditionConfig[] ConditionConfig;
        
        /// <summary>
        /// Defaults to -1, which the editor text says makes it work regardless of health.
        /// </summary>
        [SerializeFieldName("PercentHealthOfTriggering", "процент хелсов, при котором будет работать аура(если стоит -1, то работает независимо от хелсов)")]
        [SerializeField]
        public float PercentHealthOfTriggering = -1;
        
        /// <summary>
        /// Radius defaults to 1 and Is2D to true; neither has a SerializeFieldName entry.
        /// </summary>
        [SerializeField]
        public float Radius = 1.0f;
        
        [SerializeField]
        public bool Is2D = true;

        
        [SerializeField]
        [SerializeFieldName("CorpseTypeGeneratorConfig", "типы корпсов, при нанесении дамаги")]
        public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ReturnDamageInObjectAffector(this);
        }
    }
}
