/*
 * Maps uniqueId to the given game object's Position. UsedImplicitly tells JetBrains tools that the
 * field is filled by serialization.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "GameObjectPositionContextGenerator", menuName = "Configs/ContextGenerators/GameObjectPositionContextGenerator")]
    public class GameObjectPositionContextGenerator : ContextGenerator
    {
        [UsedImplicitly][SerializeField] private string uniqueId;
        
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            if(iGameObject != null)
                return new Dictionary<string, object> {{uniqueId, iGameObject.Position}};
            // With no game object, the entry still exists and holds Vector3.zero.
            return new Dictionary<string, object> {{uniqueId, Vector3.zero}};
        }
    }
}
