/*
 * Sources of an object's direction: owner movement, owner fire, skill target, or cast skill.
 */
using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public enum ObjectDirectionType
    {
        OwnerMovingDirection, OwnerFireDirection, OwnerSkillTargetDirection, CastSkillDirection
    }
}
