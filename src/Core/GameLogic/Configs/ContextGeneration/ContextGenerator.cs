/*
 * Base asset type that turns an optional game object into named context values.
 */
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Configs.ContextGeneration
{
    public abstract class ContextGenerator : ScriptableObject
    {
        public abstract Dictionary<string, object> GenerateContext(IGameObject iGameObject = null);
    }
}
