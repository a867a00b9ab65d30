using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Controllers.ModifyAnimationController
{
    /// <summary>
    /// A game object that lives on its own, outside the match's network objects, built from its
    /// config's aspects at run time (as for animation previews).
    /// </summary>
    public interface IStandaloneGameObject : IGameObject
    {
    }
}
