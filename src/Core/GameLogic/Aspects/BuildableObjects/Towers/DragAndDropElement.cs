/*
 * Pairs a world position with the buildable area it belongs to; the constructor sets both, and
 * Position can only be reassigned from within the struct.
 */
using Core.ComplexValue;
using Core.GameLogic.Aspects.BuildableObjects.Towers;
using Core.GameLogic.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.BuildableObjects.Towers
{
    public partial struct DragAndDropElement
    {
        public Vector3 Position { get; private set; }

        public DragAndDropElement(Vector3 position, IBuildableAreaAspect area)
        {
            Position = position;
            Area = area;
        }
    }
}
