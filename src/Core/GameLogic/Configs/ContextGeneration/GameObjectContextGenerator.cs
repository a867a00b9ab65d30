/*
 * Maps TeleportPositionId, which defaults to "TeleportId", to the passed game object itself.
 * Called without an argument, the entry holds null.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    [Serializable]
    [CreateAssetMenu(fileName = "GameObjectContextGenerator", menuName = "Configs/ContextGenerators/GameObjectContextGenerator")]
    public class GameObjectContextGenerator : ContextGenerator
    {
        [SerializeField] 
        public string TeleportPositionId = "TeleportId";
        public override Dictionary<string,object> GenerateContext(IGameObject iGameObject = null)
        {
            return new Dictionary<string, object>{ {TeleportPositionId, iGameObject} };
        }
    }
}
