/*
 * Condition asset that stores a string Key set in the inspector. Evaluating it writes an error to
 * the Unity log and reports the condition as not met.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [SerializeConfigInfo("")]
    [CreateAssetMenu(fileName = "CheckOwnerInContextObjectConditionConfig", menuName = "Configs/Condition/CheckOwnerInContextObjectConditionConfig")]
    public class CheckOwnerInContextObjectConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("Key", "ключ, по которому достаем из контекста руут обжекта")]
        public string Key;
        
        /// <summary>
        /// Neither argument is touched, so null input does not matter, and each call produces
        /// exactly one log entry.
        /// </summary>
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            Debug.LogError("Can't identify method!");
            return false;
        }
    }
}
