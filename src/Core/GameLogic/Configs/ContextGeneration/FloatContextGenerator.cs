/*
 * On every call, returns a new single-entry dictionary that maps the serialized fieldName to the
 * serialized float. The game object argument plays no part.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "FloatContextGenerator", menuName = "Configs/ContextGenerators/FloatContextGenerator")]
    public class FloatContextGenerator : ContextGenerator
    {
        [SerializeField] 
        private string fieldName;
        
        [SerializeField] 
        private float value;
        
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            // Each call returns a new dictionary, so a caller can change it freely. A null
            // fieldName makes the initializer throw.
            return new Dictionary<string, object>
            {
                {fieldName, value}
            };
        }
    }
}
