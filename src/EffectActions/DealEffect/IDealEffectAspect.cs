using Core.GameLogic.Aspects;

namespace EffectActions.DealEffect
{
    /// <summary>
    /// Deals the effects of its owner's hits.
    /// </summary>
    public interface IDealEffectAspect : IAspect
    {
    }
}
