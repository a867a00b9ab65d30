/*
 * Which target position is used: plain, centre, or taken from the NavMesh.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public enum ObjectPositionType
    {
        TargetPosition, TargetCenterPosition, TargetPositionByNavMesh
    }
}
