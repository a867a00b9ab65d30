/*
 * Produces a one-entry context that maps fieldName to rewardTime, which is fixed at zero. Neither
 * the passed game object nor idContext changes the value.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "BonusBossContextGenerator", menuName = "Configs/ContextGenerators/BonusBossContextGenerator")]
    public class BonusBossContextGenerator : ContextGenerator
    {
        [Tooltip("Id под которым будет лежать в контексте значение")]
        [SerializeField]
        private string fieldName;

        [SerializeField] 
        [Tooltip("Id по которому мы будем доставать из контекста объекта время")]
        private string idContext; 
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            int rewardTime = 0;

            // The zero is stored as a boxed int. Reading it back with a float unbox throws
            // InvalidCastException, so readers must unbox it as int.
            return new Dictionary<string, object> {{fieldName, rewardTime}};
        }
    }
}
