/*
 * Who drives a cast: the user's controlled unit, the user object, or the object itself.
 */
using System;

namespace Core.GameLogic.GameObjects.CastSkills
{
    [Serializable]
    public enum CastSkillControlTransaction
    {
        ByUserControlledUnit,
        ByUserObject,
        BySelfObject
    }
}
