/*
 * Configures an impulse affector from MaxRadiusImpulse, ImpulsePower, AdditionalImpulse and the
 * AdditionalImpulseIsPowered flag. CreateAffector passes this config to a new ImpulseAffector.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("Аффектор импульса")]
    [CreateAssetMenu(fileName = "ImpulseAffectorConfig", menuName = "Configs/AffectorsConfigs/ImpulseAffectorConfig")]
    public partial class ImpulseAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("MaxRadiusImpulse", "радиус на который будет улесть цель")]
        public float MaxRadiusImpulse;
        
        [SerializeField]
        public float ImpulsePower;
        
        
        [SerializeField]
        public bool AdditionalImpulseIsPowered;

        /// <summary>
        /// Sets defaults for new instances: radius 1, power -1 and AdditionalImpulse Vector3.zero.
        /// Values saved in an asset replace these when Unity deserializes it.
        /// </summary>
        public ImpulseAffectorConfig()
        {
            MaxRadiusImpulse = 1;
            ImpulsePower = -1;

            AdditionalImpulse = Vector3.zero;
        }

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new ImpulseAffector(this);
        }
    }
}
