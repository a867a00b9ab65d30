/*
 * Serializable set of config override pairs and override configs for an object, editable in the
 * inspector.
 */
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    public struct ObjectOverrideInfo
    {
        [SerializeField]
        public ConfigOverridePair[] ConfigOverriders;

        [SerializeField]
        public BaseObjectOverridesConfig[] OverridersConfigs;
    }
}
