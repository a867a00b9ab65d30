namespace Core.GameLogic.Configures
{
    /// <summary>
    /// A skill's cast process, reported with its stage through OnCastSkillProccesStage.
    /// </summary>
    public interface ICastSkillProcces
    {
    }
}
