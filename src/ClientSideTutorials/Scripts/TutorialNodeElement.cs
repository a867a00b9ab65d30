/*
 * Describes one build slot: whether it exists, its world position, its index and the area aspect
 * it belongs to. Initialize sets all of these and resets IsOccupied to false. The get-only
 * properties change only inside this class, while IsOccupied and Node are public fields.
 */
using ClientSideTutorials.Aspects;
using Core.GameLogic.Aspects.BuildableObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts
{
    [System.Serializable]
    public class TutorialNodeElement : IBuildableNode
    {
        public bool IsExists { get; private set; }
        public Vector3 Position { get; private set; }
        public int Index { get; private set; }
        public bool IsOccupied;
        public TutorialBuildableAreaAspect Node;
        public IBuildableAreaAspect CreatableArea { get; private set; }

        public void Initialize(bool isExist, Vector3 position, int index, IBuildableAreaAspect creatableArea)
        {
            IsOccupied = false;
            IsExists = isExist;
            Index = index;
            Position = position;
            CreatableArea = creatableArea;
        }
    }
}
