/*
 * Declares an aspect that gathers game objects added as collision objects.
 */
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.CollidableObjects
{
    public interface ICollidableTransitiveObjectAspect : IAspect, IReleasable
    {
        void AddCollisionObject(IGameObject element);

    }
}
