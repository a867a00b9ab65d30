/*
 * Serializable choices for where a created object is placed, mostly relative to its owner or at a
 * random point.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public enum CreateObjectPositionType
    {
        OwnerPosition, OwnerForwardDistance, OwnerMovingDirection, OwnerFireDirection, OwnerAimTarget, OwnerSpawnPosition, RandomPointInRadius, OwnerCollisionCentre, OwnerSkillTargetDirection
    }
}
