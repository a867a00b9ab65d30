/*
 * Returns a new single-entry dictionary that maps fieldName to position, whatever game object is
 * passed.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "PositionContextGenerator", menuName = "Configs/ContextGenerators/PositionContextGenerator")]
    public partial class PositionContextGenerator : ContextGenerator
    {
        [SerializeField]
        private string fieldName;
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            return new Dictionary<string, object> { {fieldName, position}};
        }
    }
}
