/*
 * Declares a swarm aspect that exposes its target game object.
 */
using Core.GameLogic.Aspects;
using Core.Visual;

namespace Core.GameLogic.GameObjects
{
    public interface ISwarmAspect : Aspects.IAspect, IReleasable
    {
        IGameObject Target { get; }
    }
}
