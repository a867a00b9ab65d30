namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Plays the owner's attack animations as its gun fires.
    /// </summary>
    public interface IAnimationAttackAspect : IAspect
    {
    }
}
