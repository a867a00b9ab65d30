namespace Core.GameLogic.Configures
{
    /// <summary>
    /// A stage of a skill's cast process, as reported through OnCastSkillProccesStage.
    /// </summary>
    public enum CastSkillProccesStage : byte
    {
    }
}
