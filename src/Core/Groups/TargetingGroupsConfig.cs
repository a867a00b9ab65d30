/*
 * Asset holding an Inspector-set array of object groups used for targeting checks.
 */
using System;
using UnityEngine;

namespace Core.Groups
{
    [Serializable]
    [CreateAssetMenu(fileName = "Targeting Groups", menuName = "Configs/LayerConfigs/Tg-Config")]
    public class TargetingGroupsConfig : ScriptableObject
    {
        public ObjectGroup[] Groups;
    }
}
