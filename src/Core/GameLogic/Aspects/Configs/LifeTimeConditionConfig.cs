/*
 * Condition asset that stores a float comparison chosen in the inspector. Its evaluation returns
 * false for any owner and target without reading the comparison.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "LifeTimeConditionConfig", menuName = "Configs/Condition/LifeTimeConditionConfig")]
    [SerializeConfigInfo(" проверяет время жизни объекта")]
    public class LifeTimeConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("Comparison", " Тип сравнения")]
        public ComparisonFloat Comparison;
        
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            return false;
        }
    }
}
