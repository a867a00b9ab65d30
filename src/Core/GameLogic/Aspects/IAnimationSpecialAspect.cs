using Core.Visual.Animations;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Plays special (skill) animation sets on the owner's animator.
    /// </summary>
    public interface IAnimationSpecialAspect : IAspect, IReleasable
    {
        void PlaySpecialAnimation(SimpleAnimationsSet animationsSet);
        void StopSpecialAnimation(SimpleAnimationsSet animationsSet);
    }
}
