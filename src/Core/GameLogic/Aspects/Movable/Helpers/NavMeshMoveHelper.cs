using System;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.AI;

namespace Core.GameLogic.Aspects.Movable.Helpers
{
    /// <summary>
    /// Steers an object along a navigation mesh path to a destination: each update reports the
    /// ground direction toward the next corner, and zero once the last one is reached. Without a
    /// path on the mesh the destination is headed for directly.
    /// </summary>
    public class NavMeshMoveHelper
    {
        /// <summary>
        /// A corner closer than this (on the ground plane) counts as reached.
        /// </summary>
        private const float CornerReachedDistance = 0.3f;

        private readonly NavMeshPath path = new NavMeshPath();

        private IGameObject owner;
        private Vector3 destination;
        private Vector3[] corners = new Vector3[0];
        private int cornerIndex;

        public Action<Vector3> OnChangeMovementDirection { get; set; }

        public void Initialize(IGameObject owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The path is computed again when asked to, or when the destination changes.
        /// </summary>
        public void MoveToPoint(Vector3 newDestination, bool recalculatePath)
        {
            if (!recalculatePath && corners.Length > 0 && newDestination == destination)
                return;

            destination = newDestination;
            corners = NavMesh.CalculatePath(owner.Position, newDestination, NavMesh.AllAreas, path)
                ? path.corners
                : new[] { newDestination };
            cornerIndex = 0;
        }

        public void UpdateMovement()
        {
            while (cornerIndex < corners.Length && GroundDistance(owner.Position, corners[cornerIndex]) < CornerReachedDistance)
            {
                cornerIndex++;
            }

            Vector3 direction = Vector3.zero;
            if (cornerIndex < corners.Length)
            {
                direction = corners[cornerIndex] - owner.Position;
                direction.y = 0f;
                direction = direction.normalized;
            }

            OnChangeMovementDirection?.Invoke(direction);
        }

        private static float GroundDistance(Vector3 a, Vector3 b)
        {
            a.y = 0f;
            b.y = 0f;

            return Vector3.Distance(a, b);
        }
    }
}
