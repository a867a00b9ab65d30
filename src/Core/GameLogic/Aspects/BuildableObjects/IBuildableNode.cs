/*
 * Declares a buildable area node with an existence flag, position, index and owning area.
 */
using UnityEngine;

namespace Core.GameLogic.Aspects.BuildableObjects
{
    public interface IBuildableNode
    {
        bool IsExists { get; }
        Vector3 Position { get; }
        int Index { get; }
        IBuildableAreaAspect CreatableArea { get; }
    }
}
