/*
 * Conditions that stop a cast: shooting, movement, or casting a new skill.
 */
using System;

namespace Core.GameLogic.GameObjects.CastSkills
{
    [Serializable]
    public enum StoppingConditionsInCast
    {
        StopCasteForShooting,
        StopCastForMovement,
        StopForCastNewSkill
    }
}
