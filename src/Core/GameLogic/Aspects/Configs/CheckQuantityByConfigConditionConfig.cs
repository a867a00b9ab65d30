/*
 * Condition asset with a comparison rule, a target game object config and complex float data, all
 * editable in the inspector. Its evaluation returns false for any owner and target.
 */
using Core.ComplexValue;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo( " Берет конфиг геймобжекта и проверят его количество у кастера")]
    [CreateAssetMenu(fileName = "IsAblePutConditionConfig", menuName = "Configs/Condition/IsAblePutConditionConfig")]
    public class CheckQuantityByConfigConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("Comparison Count", "Условие для сравнения числа объектов у кастера")]
        public ComparisonFloat ComparisonCount;
        [SerializeFieldName("TargetGameObjectConfig", "Конфиг gameObjecta, количество которого нужно проверить")]
        [SerializeField]
        public GameObjectConfig TargetGameObjectConfig;
        public ComplexFloatData CountData = new ComplexFloatData();
        
        /// <summary>
        /// None of the configured fields is consulted, so changing them in the asset does not alter
        /// the result.
        /// </summary>
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            return false;
        }

        /// <summary>
        /// Private and without SerializeField, so Unity leaves it out of the asset's serialized
        /// data. It starts from 0.
        /// </summary>
        private ComplexFloatValue count = new ComplexFloatValue(0);
    }
}
