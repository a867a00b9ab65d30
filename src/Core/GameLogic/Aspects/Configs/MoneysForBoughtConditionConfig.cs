/*
 * Purchase condition config that stores the name of the price entry to look up in a processing
 * context.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;
using System;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Конфиг для проверки что объект может быть куплен юзером
    /// </summary>
    [CreateAssetMenu(fileName = "MoneysForBoughtConditionConfig",
        menuName = "Configs/Condition/MoneysForBoughtConditionConfig")]
    [Serializable]
    public class MoneysForBoughtConditionConfig : ConditionConfig
    {
        [SerializeField] public string ContextPriceName;
        
        /// <summary>
        /// The object-pair overload always throws, because without a context there is nowhere to
        /// read the price.
        /// </summary>
        public override bool GetCondition(IGameObject owner, IGameObject target)
        {
            throw new Exception("We can't figure condition does owner able to buy object without context!!!");
        }

        /// <summary>
        /// The context overload returns false for every input and does not read ContextPriceName.
        /// </summary>
        public override bool GetCondition(ProcessContext context, string casterId, string targetId)
        {
            return false;
        }
    }
}
