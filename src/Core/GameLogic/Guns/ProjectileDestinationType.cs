/*
 * Where a projectile heads: the fire direction, or a target with or without clamping.
 */
using System;

namespace Core.GameLogic.Guns
{
    [Serializable]
    public enum ProjectileDestinationType
    {
        ToFireDirection = 0,
        ToTargetWithClamp = 10, // + navmesh
        ToTargetWithoutClamp = 20
    }
}
