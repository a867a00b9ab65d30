/*
 * Returns two entries, fieldName mapped to position and fieldRotationName mapped to rotation. The
 * game object argument does not affect them.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "PositionAndRotationContextGenerator", menuName = "Configs/ContextGenerators/PositionAndRotationContextGenerator")]
    public partial class PositionAndRotationContextGenerator : ContextGenerator
    {
        [SerializeField] 
        private string fieldName;
        
        [SerializeField] 
        private string fieldRotationName;
        
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            // The collection initializer calls Add, so equal names for the two fields throw
            // ArgumentException.
            return new Dictionary<string, object> {{fieldName, position}, {fieldRotationName, rotation} };
        }
    }
}
