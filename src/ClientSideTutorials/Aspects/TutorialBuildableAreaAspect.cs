/*
 * Splits a collider's horizontal bounds into a widthCount by heightCount grid of tutorial build
 * nodes and tracks which of them are occupied. GenerateNodes must run first, because it fills the
 * bounds points, cell size and node array that GetNodeByIntersection uses to map a world point to
 * a node. Occupancy is a flag on each node: it is set and cleared by index and reset for every
 * node by Clear. Placement checks ignore the placer's team.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.BuildableObjects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialBuildableAreaAspect : BaseAspect, IBuildableAreaAspect
    {

        [SerializeField]
        Collider selfCollider;
        [SerializeField]
        int widthCount;
        [SerializeField]
        int heightCount;

        Vector2 cellSize;
        Vector3 startBoundsPoint;
        Vector3 endBoundsPoint;

        /// <summary>
        /// Replaced by GenerateNodes; a node at column i and row j is stored at i*heightCount + j.
        /// </summary>
        [SerializeField]
        TutorialNodeElement[] towerNodes;
       
        public override void Release()
        {

        }

        public IBuildableNode[] Nodes { get; }

        public Collider AreaCollider => selfCollider;

        public int Index { get; set; }

        public List<int> OccupiedNodesIndexes { get; }

        /// <summary>
        /// Callers must pass a non-negative index, since only the upper bound is checked.
        /// </summary>
        public bool IsAblePlaceOnNode(int nodeIndex, Team placerTeam)
        {
            return nodeIndex < towerNodes.Length && !towerNodes[nodeIndex].IsOccupied;
        }

        public void AddOccupiedNode(int nodeIndex)
        {
            // An index at or past the array end is ignored without error; the same holds when
            // removing.
            if (nodeIndex < towerNodes.Length)
            {
                towerNodes[nodeIndex].IsOccupied = true;                
            }
        }

        public void RemoveOccupiedNode(int nodeIndex)
        {
            if (nodeIndex < towerNodes.Length)
            {
                towerNodes[nodeIndex].IsOccupied = false;                
            }
        }

        public ITeamAspect TeamAspect { get; }

        public void UpdateMeshColor(Team drawableTeam, bool isVisible)
        {	}

        public void GenerateNodes()
		{
			startBoundsPoint = AreaCollider.bounds.min;
			endBoundsPoint = AreaCollider.bounds.max;
			var xSize = endBoundsPoint.x - startBoundsPoint.x;
			var ySize = endBoundsPoint.z - startBoundsPoint.z;
			// For example, bounds 10 units wide with widthCount 5 give cells 2 units wide.
			cellSize = new Vector2(xSize / widthCount, ySize / heightCount);
			towerNodes = new TutorialNodeElement[widthCount*heightCount];
			for (int i = 0; i < widthCount; i++)
			{
				for (int j = 0; j < heightCount; j++)
				{
					var node = new TutorialNodeElement();
					bool isAble = false;
					// This points at the cell centre; with a cell width of 2, column 1 sits 3
					// units from the minimum x.
					var position = startBoundsPoint + new Vector3(i*cellSize.x + cellSize.x * 0.5f, 0, j*cellSize.y + cellSize.y*0.5f);
					// For example, with heightCount 4, column 2 and row 1 give index 9.
					var nodeIndex = i*heightCount + j;
					RaycastHit hit;
					// The ray starts 4 units above the bounds-minimum height and points straight
					// down.
					var ray = new Ray(position + Vector3.up * 4.0f, -Vector3.up);


					// Only this collider is tested, over 8 units. A hit marks the node buildable
					// and snaps its height to the surface; a miss leaves it unbuildable at the
					// minimum height.
					if (AreaCollider.Raycast(ray,out hit, 8.0f))
					{
						isAble = true;
						position.y = hit.point.y;
					}
					
					node.Initialize(isAble, position, nodeIndex, this);
					towerNodes[nodeIndex] = node;
				}
			}
        }

        public void Clear()
		{
			// This returns early when no nodes have been generated yet.
			if (towerNodes == null || towerNodes.Length == 0)
			{
				return;
			}

			foreach (var node in towerNodes)
			{
                node.IsOccupied = false;
			}
		}
		public IBuildableNode GetNodeByIntersection(Vector3 intersectionPosition)
		{
			var fromStartToIntersectionX = intersectionPosition.x - startBoundsPoint.x;
			var fromStartToIntersectionZ = intersectionPosition.z - startBoundsPoint.z;
			// The cast truncates toward zero; x offset 5 and z offset 3 with 2-unit cells and
			// heightCount 4 give index 2*4+1 = 9.
			var xIndex = (int)(fromStartToIntersectionX/cellSize.x);
			var zIndex = (int)(fromStartToIntersectionZ/cellSize.y);
			var index = xIndex * heightCount + zIndex;

			// An index past the array end yields null instead of a node.
			if (index >= towerNodes.Length)
			{
				return null;
			}

			return towerNodes[index];
		}
	}
}
