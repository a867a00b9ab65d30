/*
 * Configures an affector that changes movement speed by ChangeSpeedModificator, using the
 * modification kind in ModificaionType. CreateAffector ignores its target and passes this config
 * to a new ChangeMovmentSpeedAffector.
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
    [CreateAssetMenu(fileName = "ChangeMovmentSpeedAffectorConfig", menuName = "Configs/AffectorsConfigs/ChangeMovmentSpeedAffectorConfig")]
    [SerializeConfigInfo("Аффектор изменяющий скорость ")]
    public  class ChangeMovmentSpeedAffectorConfig : AffectorConfig
    {

        [SerializeField]
        [SerializeFieldName("ChangeSpeedModificator", "Во сколько раз изменится скорость ")]
        public float ChangeSpeedModificator;
        
        [SerializeField]
        [SerializeFieldName("ModificaionType", "Тип модификации ")]
        public NumberModificaionType ModificaionType;
        
        /// <summary>
        /// A ComplexFloatData kept beside the plain float ChangeSpeedModificator. It has no
        /// SerializeField or inspector name and is created with no BaseValue set.
        /// </summary>
        public ComplexFloatData ChangeMovement = new ComplexFloatData();

        protected override IAffector CreateAffector(IGameObject target)
        {
            return new ChangeMovmentSpeedAffector(this);
        }
    }
}
