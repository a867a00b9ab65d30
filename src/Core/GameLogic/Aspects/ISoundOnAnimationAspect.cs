namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Plays sounds on the owner's animation events.
    /// </summary>
    public interface ISoundOnAnimationAspect : IAspect
    {
    }
}
