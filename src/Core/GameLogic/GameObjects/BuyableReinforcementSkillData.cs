/*
 * Plain data holder for a skill id and a way id, where the way id is optional in the constructor.
 */
namespace Core.GameLogic.GameObjects
{
    public class BuyableReinforcementSkillData
    {
        public string SkillId;
        public string WayId;

        public BuyableReinforcementSkillData(string skillId, string wayId = "")
        {
            SkillId = skillId;
            WayId = wayId;
        }
    }
}
