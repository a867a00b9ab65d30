namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Holds the skills that the owner casts when it dies.
    /// </summary>
    public interface ICastSkillOnDeathAspect : IAspect
    {
    }
}
