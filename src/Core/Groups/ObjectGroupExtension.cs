/*
 * Extension helpers for group membership over the group config assets and IGroupHolder, each a
 * linear search through the arrays.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Groups
{
    public static class ObjectGroupExtension
    {
        public static bool Contains(this ObjectGroupsConfig objectGroups, ObjectGroup group)
        {
            return objectGroups.Groups.Contains(group);
        }

        public static bool IsMemberOfGroup(this IGroupHolder holder, ObjectGroup group)
        {
            return holder.GetGroups.Contains(group);
        }

        public static bool Contains(this TargetingGroupsConfig targetingGroups, ObjectGroup group)
        {
            return targetingGroups.Groups.Contains(group);
        }

        /// <summary>
        /// True on the first listed group found; an empty list gives false.
        /// </summary>
        public static bool ContainsAny(this TargetingGroupsConfig targetingGroups, List<ObjectGroup> groups)
        {
            foreach (var group in groups)
            {
                if (targetingGroups.Groups.Contains(group))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when every targeting group appears in the object groups; an empty targeting list
        /// gives true.
        /// </summary>
        public static bool ContainsAll(this ObjectGroupsConfig objectGroups, TargetingGroupsConfig targetingGroups)
        {
            foreach (var targetingGroup in targetingGroups.Groups)
            {
                if (!objectGroups.Groups.Contains(targetingGroup))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same check the other way round: every object group must appear among the targeting
        /// groups.
        /// </summary>
        public static bool ContainsAll(this TargetingGroupsConfig targetingGroups, ObjectGroupsConfig objectGroups)
        {
            foreach (var castGroup in objectGroups.Groups)
            {
                if (!targetingGroups.Groups.Contains(castGroup))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
