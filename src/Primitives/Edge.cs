using UnityEngine;

namespace Primitives
{
    /// <summary>
    /// Structure containg data of an edge.
    /// </summary>
    public partial struct Edge
    {
        public Edge(
            Vector3 vertex0,
            Vector3 vertex1,
            Vector3 vertex2,
            Vector3 vertex3)
        {
            this.vertex0 = vertex0;
            this.vertex1 = vertex1;
            this.vertex2 = vertex2;
            this.vertex3 = vertex3;
        }

        /// <summary>
        /// Builds the edge from two points and an offset: vertex1 = v1, vertex2 = v1 + offset,
        /// vertex3 = v0 + offset.
        /// </summary>
        public Edge(
            Vector3 vertex0,
            Vector3 vertex1,
            Vector3 offset)
        {
            this.vertex0 = vertex0;
            // For v0 (0,0,0), v1 (1,0,0) and offset (0,1,0): (1,0,0), (1,1,0), then (0,1,0).
            this.vertex1 = vertex1;
            this.vertex2 = vertex1 + offset;
            this.vertex3 = vertex0 + offset;
        }

        /// <summary>
        /// Returns a new array on every call, in vertex order.
        /// </summary>
        public Vector3[] ToArray()
        {
            return new[] { vertex0, vertex1, vertex2, vertex3 };
        }
    }
}
