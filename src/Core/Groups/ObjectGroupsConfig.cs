/*
 * Asset holding an Inspector-set array of object groups, queried through the extension helpers.
 */
using System;
using UnityEngine;

namespace Core.Groups
{
    [Serializable]
    [CreateAssetMenu(fileName = "Object Groups", menuName = "Configs/LayerConfigs/Og-Config")]
    public class ObjectGroupsConfig : ScriptableObject
    {
        public ObjectGroup[] Groups;
    }
}
