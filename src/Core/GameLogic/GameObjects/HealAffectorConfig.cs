/*
 * Configures a healing affector that heals HealValue once per TimeTick. It also has two
 * combat-related settings, HealInBattle and DamageHealDelay. CreateAffector passes this config to
 * a new HealAffector.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HealAffectorConfig", menuName = "Configs/AffectorsConfigs/HealAffectorConfig")]
    [SerializeConfigInfo("Аффектор Отхиливающий обьект.")]
    public class HealAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("HealValue", "Сколько нужно отхилить")]
        public ComplexFloatData HealValue;

        /// <summary>
        /// Public but has no SerializeField or inspector label, unlike HealValue beside it.
        /// </summary>
        public ComplexFloatData HealTimeData;
        
        [SerializeField]
        [SerializeFieldName("Time Tick", "Время, раз в которое будет отхиливать")]
        public float TimeTick = 1;

        [SerializeField]
        public bool HealInBattle = true;

        /// <summary>
        /// Defaults to 3, alongside TimeTick at 1 and HealInBattle at true.
        /// </summary>
        [SerializeField]
        public float DamageHealDelay = 3;

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new HealAffector(this);
        }
    }
}
