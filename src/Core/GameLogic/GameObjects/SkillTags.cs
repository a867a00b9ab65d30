/*
 * Skill tags; CanBeSilenced is the only member, with value 0.
 */
namespace Core.GameLogic.GameObjects
{
    public enum SkillTags
    {
        CanBeSilenced
    }
}
