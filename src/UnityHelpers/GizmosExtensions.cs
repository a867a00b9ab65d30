/*
 * Gizmo drawing helpers. DrawCylinder draws the shared Cone.Mesh at a position and scale in a
 * chosen color.
 */
using UnityEngine;
using UnityHelpers.ProceduralPrimitives;

namespace UnityHelpers {
	public static class GizmosExtensions {
		public static void DrawCylinder(Vector3 position, Vector3 scale, Color color) {
			// The previous gizmo color is saved and restored so later gizmo drawing keeps its own
			// color.
			var oldColor = Gizmos.color;
			Gizmos.color = color;
			Gizmos.DrawMesh(Cone.Mesh, position, Quaternion.identity, scale);
			Gizmos.color = oldColor;
		}

		public static void DrawTextInScene(string text, Vector3 position, Color? textColor = null) {
		}

		public static void DrawCrosArrowPosition(Vector3 atPoint, Color color, float size = 1f) {
		}
	}
}
