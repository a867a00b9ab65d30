/*
 * Condition asset holding an ElementId. Evaluation without a ProcessContext throws, and the
 * context overload reports false for any ids.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "IsAbleBuyConditionConfig", menuName = "Configs/Condition/IsAbleBuyConditionConfig")]
    public class IsAbleBuyConditionConfig : ConditionConfig
    {
        [SerializeField]
        public string ElementId;
        
        /// <summary>
        /// The thrown exception is a plain System.Exception, so a caller catching only a narrower
        /// type will not stop it.
        /// </summary>
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            throw new System.Exception("We can't validate this condition without context!!!");
        }
        public override bool GetCondition(ProcessContext context, string casterId, string targetId)
        {
            return false;
        }
    }
}
