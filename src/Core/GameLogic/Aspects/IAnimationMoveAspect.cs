namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Animates the owner's movement (one of the AnimationMove aspects).
    /// </summary>
    public interface IAnimationMoveAspect : IAspect, IReleasable
    {
    }
}
