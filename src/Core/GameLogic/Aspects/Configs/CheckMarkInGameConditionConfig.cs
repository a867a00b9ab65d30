/*
 * Condition asset carrying a single affector config that a designer picks in the inspector. Its
 * evaluation yields false regardless of caster or target.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("Проверяет есть ли таргет в данный момент у кастера")]
    [CreateAssetMenu(fileName = "CheckTargetInTargetingConditionConfig", menuName = "Configs/Condition/CheckMarkInGameConditionConfig")]
    public class CheckMarkInGameConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("AffectorConfig", "аффектор который будем проверять на наличие")]
        public Core.GameLogic.GameObjects.AffectorConfig AffectorConfig;
        
        /// <summary>
        /// Neither argument nor AffectorConfig is read here, so the result is false for every
        /// input, including a null caster or target.
        /// </summary>
        public override bool GetCondition(GameLogic.GameObjects.IGameObject caster, GameLogic.GameObjects.IGameObject target)
        {
            return false;
        }
    }
}
