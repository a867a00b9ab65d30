/*
 * Declares a releasable aspect with one Activate call.
 */
using Core.GameLogic.Aspects;

namespace Core.GameLogic.GameObjects
{
    public interface IRacoonRobotUltAspect : Aspects.IAspect, IReleasable
    {
        void Activate();
    }
}
