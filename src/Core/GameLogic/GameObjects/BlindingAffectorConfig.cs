/*
 * Configures a blinding affector that changes the vision range of the object it sits on.
 * VisionRangeData holds the amount and NumberModificaionType the kind of modification.
 * CreateAffector passes this config to a new BlindingAffector.
 */
using Core.ComplexValue;
using UnityEngine;
 using Core.GameLogic.Aspects;
using UnityEngine.Serialization;

namespace Core.GameLogic.GameObjects
{
   [System.Serializable]
   [CreateAssetMenu(fileName = "BlindingAffector", menuName = "Configs/AffectorsConfigs/Other/BlindingAffector")]
    public class BlindingAffectorConfig : AffectorConfig
    {
        /// <summary>
        /// Starts at BaseValue 1.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("VisionRangeData", "модификатор ранги нашего вижена ранга нашего вижена")]
        public ComplexFloatData VisionRangeData = new ComplexFloatData() {BaseValue = 1};
        
        [SerializeField]
        [SerializeFieldName("NumberModificaionType", "тип нашего модификатора")]
        public NumberModificaionType NumberModificaionType;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new BlindingAffector(this);
        }
    }
}
