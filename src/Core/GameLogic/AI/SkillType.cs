namespace Core.GameLogic.AI
{
    /// <summary>
    /// What a skill is for, within an AI state's skill list.
    /// </summary>
    public enum SkillType
    {
        Attack
    }
}
