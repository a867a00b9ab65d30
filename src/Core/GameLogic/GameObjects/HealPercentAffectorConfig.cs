/*
 * Configures an affector that heals a percentage of health per step. PercentHealValue is the
 * percentage and HealTimeData the interval, with the same HealInBattle and DamageHealDelay
 * defaults as HealAffectorConfig. CreateAffector passes this config to a new HealPercentAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HealPercentAffector", menuName = "Configs/AffectorsConfigs/Other/HealPercentAffector")]
    [SerializeConfigInfo(" Affector, который хилит в процентах")]
    public class HealPercentAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// The inspector label HealValue differs from the field name PercentHealValue.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("HealValue", "Колличество процентов здоровья, которое необходимо хилить за раз")]
        public ComplexFloatData PercentHealValue;

        [SerializeField]
        [SerializeFieldName("HealTimeData", "Время через которое будет отхил, для прокачки")]
        public ComplexFloatData HealTimeData;
        
        [SerializeField]
        public bool HealInBattle = true;

        [SerializeField]
        public float DamageHealDelay = 3;

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new HealPercentAffector(this);
        }
    }
}
