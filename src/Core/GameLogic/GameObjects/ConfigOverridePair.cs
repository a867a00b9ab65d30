/*
 * Override pair whose serialized ends must be ScriptableObject assets. They are exposed as plain
 * UnityEngine.Object so they can feed the same override dictionary as ObjectOverridePair.
 */
using JetBrains.Annotations;

using System;

using UnityEngine;

using Object = UnityEngine.Object;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public class ConfigOverridePair : IObjectOverridePair
    {
        [SerializeField, UsedImplicitly] private ScriptableObject fromConfig;
        [SerializeField, UsedImplicitly] private ScriptableObject toConfig;

        public Object From => fromConfig;
        public Object To => toConfig;
    }
}
