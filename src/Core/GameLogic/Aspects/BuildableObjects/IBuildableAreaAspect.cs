using System;
using System.Collections.Generic;
using UnityEngine;
using Team = Core.Team;
using ITeamAspect = Core.GameLogic.Aspects.ITeamAspect;
namespace Core.GameLogic.Aspects.BuildableObjects
{
    /// <summary>
    /// A build area split into indexed nodes, with a list of the nodes that are occupied.
    /// </summary>
    public interface IBuildableAreaAspect : IAspect, IReleasable
    {
        IBuildableNode[] Nodes { get; }
        Collider AreaCollider { get; }
        int Index { get; set; }
        List<int> OccupiedNodesIndexes { get; }
        /// <summary>
        /// Occupancy is tracked by node index, which should match IBuildableNode.Index.
        /// </summary>
        void AddOccupiedNode(int nodeIndex);
        void RemoveOccupiedNode(int nodeIndex);
        /// <summary>
        /// Placement depends on both node occupancy and the placer's team.
        /// </summary>
        bool IsAblePlaceOnNode(int nodeIndex, Team placerTeam);
        ITeamAspect TeamAspect { get; }
        void UpdateMeshColor(Team drawableTeam, bool isVisible);
        /// <summary>
        /// The node of the area's grid under a point; null when its index is past the last node.
        /// </summary>
        IBuildableNode GetNodeByIntersection(Vector3 intersectionPosition);
    }
}
