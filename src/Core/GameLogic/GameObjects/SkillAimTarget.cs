/*
 * How a skill's aim target is taken into account.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public enum SkillAimTarget
    {
        DoNotTakeIntoAccount, AttentionInAll, NotAttentionInTargetPositionByNavMesh
    }
}
