/*
 * Declares a releasable aspect that takes a point config as its active target.
 */
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects.ActionAspects
{
    public interface IUnlockPointOnDeathActionAspect : IAspect, IReleasable
    {
        void SetActiveTarget(GameObjectConfig pointConfig);
    }
}
