/*
 * Editor-configured addition to a respawn value. Every listed condition must hold for the owner
 * and the optional target, otherwise the result is 0. Subclasses supply the amount by overriding
 * the hook, which defaults to 0.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.Respawn
{
    [Serializable]
    public class UserRespawnAdditiveCoefficient : ScriptableObject
    {
        [SerializeField]
        protected ConditionConfig[] Conditions;

        public float CalculateAddition(IGameObject owner, float baseValue, IGameObject target = null)
        {
            // A null or empty list counts as all conditions met.
            if(Conditions != null && Conditions.Length > 0)
            {
                // The check stops at the first failing condition, and later ones are not
                // evaluated.
                foreach(var cond in Conditions)
                    if(cond.GetCondition(owner, target) == false)
                        return 0;
            }

            return CalculateAdditionImplementation(owner, baseValue);
        }

        protected virtual float CalculateAdditionImplementation(IGameObject owner, float baseValue)
        {
            return 0f;
        }
    }
}
