namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Shows the visuals of the owner's skills.
    /// </summary>
    public interface ISkillVisualAspect : IAspect
    {
    }
}
