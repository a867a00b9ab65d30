/*
 * Configures an affector that changes the damage an object takes. IncomingModificator is the
 * factor and ModificaionType the kind of modification. CreateAffector passes this config to a new
 * IncomingDamageAffector.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using UnityEngine;
using Object = System.Object;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "IncomingDamageAffectorConfig", menuName = "Configs/AffectorsConfigs/IncomingDamageAffectorConfig")]
    [SerializeConfigInfo("Аффектор изменяющий вносимый урон по объекту")]
    public  class IncomingDamageAffectorConfig : AffectorConfig
    { 
        /// <summary>
        /// The inspector label IncomingDamageModificator differs from the field name
        /// IncomingModificator.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("IncomingDamageModificator", "Во сколько раз изменится вносимый урон")]
        public float IncomingModificator;
        
        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public NumberModificaionType ModificaionType;
        
        /// <summary>
        /// A ComplexFloatData kept beside the float, with no SerializeField. It starts with no
        /// BaseValue set.
        /// </summary>
        public ComplexFloatData IncomingDamageData = new ComplexFloatData();

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new IncomingDamageAffector(this);
        }
    }
}
