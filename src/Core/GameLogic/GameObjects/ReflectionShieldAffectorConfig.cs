/*
 * Asset-menu config for an affector that, per its editor text, reflects damage. It holds a return
 * percentage defaulting to 1, a ComplexFloatData form of that percentage, and a corpse-type
 * generator used when dealing the damage. CreateAffector returns a new ReflectionShieldAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ReflectionShieldAffectorConfig", menuName = "Configs/AffectorsConfigs/ReflectionShieldAffectorConfig")]
    [SerializeConfigInfo("Аффектор, который отражает урон ")]
    public class ReflectionShieldAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("PercentDamageToReturn", "Процент урона, который мы должны возвращать")]
        [SerializeField]
        public float PercentDamageToReturn = 1;
        
        /// <summary>
        /// Has no SerializeFieldName attribute, unlike the float beside it.
        /// </summary>
        public ComplexFloatData PercentDamageToReturnData = new ComplexFloatData();
        
        [SerializeFieldName("CorpseTypeGeneratorConfig", "типы корпсов, при нанесении дамаги")]
        [SerializeField]
        public CorpseTypeGeneratorConfig CorpseTypeGeneratorConfig;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new ReflectionShieldAffector(this);
        }
    }
}
