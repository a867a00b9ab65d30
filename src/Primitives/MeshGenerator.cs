/*
 * Builds a four-vertex quad Mesh from an Edge's points, optionally moved into a parent transform's
 * local space so the mesh lines up when placed under that parent.
 */
using UnityEngine;

namespace Primitives
{
    public class MeshGenerator
    {
        public static Mesh DrawDoubleSidedMesh(Edge edge, Transform parentTransform = null)
        {
            var mesh = new Mesh();
            var vertices = edge.ToArray();

            if (parentTransform)
            {
                for (var i = 0; i < vertices.Length; ++i) vertices[i] = parentTransform.InverseTransformPoint(vertices[i]);
            }

            mesh.vertices = vertices;

            var uv1 = new Vector2(0, 0);
            var uv2 = new Vector2(0, 1);
            var uv3 = new Vector2(1, 1);
            var uv4 = new Vector2(1, 0);
            mesh.uv = new[] { uv1, uv2, uv3, uv4};
             
            // The second three-index groups repeat both triangles with reversed winding, so the
            // quad renders from both sides.
            mesh.triangles = new[] {0, 1, 2, 0, 2, 3,   0,2,1,0,3,2}; 
            return mesh;
        }
    }
}
