/*
 * Serializable entry linking a name and priority value to a targeting groups asset.
 */
using System;

namespace Core.Groups
{
    [Serializable]
    public class TargetingGroupPriority
    {
        public string Name;
        public float PriorityValue;
        public TargetingGroupsConfig TargetingGroup;
    }
}
