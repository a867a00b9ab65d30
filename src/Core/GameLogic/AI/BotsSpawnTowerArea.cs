/*
 * Scene component that marks a team's tower area by capture point and a grid of XCells by YCells.
 * CELL_WIDTH is 2.4. AreaAspect and Indexes are hidden from the inspector.
 */
using System.Collections.Generic;
using Core.GameLogic;
using Core.GameLogic.Aspects.BuildableObjects.Towers;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI
{
    public class BotsSpawnTowerArea : MonoBehaviour
    {
        [SerializeField]
        public Team Team;
        [SerializeField]
        public CapturablePointAspect Point;
        [SerializeField]
        public uint XCells;
        [SerializeField]
        public uint YCells;

        private const float CELL_WIDTH = 2.4f;
        
        [HideInInspector]
        public BuildableTowersAreaAspect AreaAspect;
        [HideInInspector]
        public List<int> Indexes = new List<int>();
    }
}
