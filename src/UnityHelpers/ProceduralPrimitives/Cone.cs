using UnityEngine;

namespace UnityHelpers.ProceduralPrimitives {
	/// <summary>
	/// Builds one shared 18-sided mesh on first access and caches it. Equal top and bottom radii
	/// make it a cylinder of radius 1 and height 1, with its base centred on the origin. Vertices,
	/// normals and UVs share one index layout: bottom cap, top cap, side columns, then a seam pair.
	/// Triangles index into that layout.
	/// </summary>
	public static class Cone {
		public static Mesh Mesh {
			get {
				// Unity's bool conversion treats a destroyed mesh as missing, so it is rebuilt.
				if (!mesh) {
					GenerateMesh();
				}
				return mesh;
			}
		}

		private const float HEIGHT = 1f;
		private const float BOTTOM_RADIUS = 1f;
		private const float TOP_RADIUS = 1f;
		private const int NB_SIDES = 18;

		private static Mesh mesh;

		private static void GenerateMesh() {
			mesh = new Mesh();
			mesh.Clear();

			// A cap has a centre vertex plus 18 ring vertices.
			int nbVerticesCap = NB_SIDES + 1;

			//Vertices
			var vertices = new Vector3[nbVerticesCap + nbVerticesCap + NB_SIDES * 2 + 2];

			// The vertex array holds 19 + 19 + 36 + 2 = 76 entries.
			int vert = 0;
			float _2Pi = Mathf.PI * 2f;

			// Bottom cap
			vertices[vert++] = new Vector3(0f, 0f, 0f);
			// Bottom ring indices run 1 to 18 at angle index/18·2π, so index 18 lies at a full
			// turn.
			while (vert <= NB_SIDES) {
				float rad = (float)vert / NB_SIDES * _2Pi;
				vertices[vert] = new Vector3(Mathf.Cos(rad) * BOTTOM_RADIUS, 0f, Mathf.Sin(rad) * BOTTOM_RADIUS);
				vert++;
			}

			// Top cap
			vertices[vert++] = new Vector3(0f, HEIGHT, 0f);
			// Top centre is index 19 and its ring is 20 to 37.
			while (vert <= NB_SIDES * 2 + 1) {
				float rad = (float)(vert - NB_SIDES - 1) / NB_SIDES * _2Pi;
				vertices[vert] = new Vector3(Mathf.Cos(rad) * TOP_RADIUS, HEIGHT, Mathf.Sin(rad) * TOP_RADIUS);
				vert++;
			}

			// Sides
			int v = 0;
			// From index 38, each column v gets a top vertex at 38+2v and a bottom vertex at 39+2v
			// for v from 0 to 17, ending with vert at 74.
			while (vert <= vertices.Length - 4) {
				float rad = (float)v / NB_SIDES * _2Pi;
				vertices[vert] = new Vector3(Mathf.Cos(rad) * TOP_RADIUS, HEIGHT, Mathf.Sin(rad) * TOP_RADIUS);
				vertices[vert + 1] = new Vector3(Mathf.Cos(rad) * BOTTOM_RADIUS, 0, Mathf.Sin(rad) * BOTTOM_RADIUS);
				vert += 2;
				v++;
			}
			// Indices 74 and 75 repeat the first column so the seam can take U = 1 while column 0
			// has U = 0.
			vertices[vert] = vertices[NB_SIDES * 2 + 2];
			vertices[vert + 1] = vertices[NB_SIDES * 2 + 3];

			//normals
			var normales = new Vector3[vertices.Length];
			vert = 0;

			//bottom cap
			while (vert <= NB_SIDES) {
				// Cap vertices are separate from side vertices so caps get flat normals and sides
				// get radial ones.
				normales[vert++] = Vector3.down;
			}

			//top cap
			while (vert <= NB_SIDES * 2 + 1) {
				normales[vert++] = Vector3.up;
			}

			//sides
			v = 0;
			// Side normals point outward horizontally and are shared by a column's top and bottom
			// vertex.
			while (vert <= vertices.Length - 4) {
				float rad = (float)v / NB_SIDES * _2Pi;
				float cos = Mathf.Cos(rad);
				float sin = Mathf.Sin(rad);

				normales[vert] = new Vector3(cos, 0f, sin);
				normales[vert + 1] = normales[vert];

				vert += 2;
				v++;
			}
			normales[vert] = normales[NB_SIDES * 2 + 2];
			normales[vert + 1] = normales[NB_SIDES * 2 + 3];

			// UVs
			var uvs = new Vector2[vertices.Length];

			// Bottom cap
			int u = 0;
			// Cap UVs map the ring onto a disc centred at (0.5, 0.5) of the texture.
			uvs[u++] = new Vector2(0.5f, 0.5f);
			while (u <= NB_SIDES) {
				float rad = (float)u / NB_SIDES * _2Pi;
				uvs[u] = new Vector2(Mathf.Cos(rad) * .5f + .5f, Mathf.Sin(rad) * .5f + .5f);
				u++;
			}

			// Top cap
			uvs[u++] = new Vector2(0.5f, 0.5f);
			while (u <= NB_SIDES * 2 + 1) {
				float rad = (float)u / NB_SIDES * _2Pi;
				uvs[u] = new Vector2(Mathf.Cos(rad) * .5f + .5f, Mathf.Sin(rad) * .5f + .5f);
				u++;
			}

			// Sides
			int v0 = 0;
			// Around the sides, U is v/18 and V is 1 at the top and 0 at the bottom.
			while (u <= uvs.Length - 4) {
				float t = (float)v0 / NB_SIDES;
				uvs[u] = new Vector3(t, 1f);
				uvs[u + 1] = new Vector3(t, 0f);
				u += 2;
				v0++;
			}
			// Closing U at 1 wraps the texture exactly once around the sides.
			uvs[u] = new Vector2(1f, 1f);
			uvs[u + 1] = new Vector2(1f, 0f);

			// Triangles
			int nbTriangles = NB_SIDES + NB_SIDES + NB_SIDES * 2;
			int[] triangles = new int[nbTriangles * 3 + 3];

			//bottom cap
			int tri = 0;
			int i = 0;
			// Bottom fan (0, k, k+1) for k from 1 to 17, then the closing triangle (0, 18, 1).
			while (tri < NB_SIDES - 1) {
				triangles[i] = 0;
				triangles[i + 1] = tri + 1;
				triangles[i + 2] = tri + 2;

				tri++;
				i += 3;
			}
			triangles[i] = 0;
			triangles[i + 1] = tri + 1;
			triangles[i + 2] = 1;
			tri++;
			i += 3;

			//top cap
			while (tri < NB_SIDES * 2) {
				triangles[i] = tri + 1 + 1;
				triangles[i + 1] = tri + 1;
				// The top fan pivots on centre 19 with winding reversed from the bottom, so it
				// faces up.
				triangles[i + 2] = NB_SIDES + 1;
				tri++;
				i += 3;
			}
			triangles[i] = NB_SIDES + 1 + 1;
			triangles[i + 1] = tri + 1;
			triangles[i + 2] = NB_SIDES + 1;
			tri++;
			i += 3;
			// tri jumps to 38, the first side vertex, so side triangles index vertices directly
			// from tri.
			tri++;

			//sides	
			while (tri <= nbTriangles) {
				// Each step joins one column to the next with two triangles. For tri 38 these are
				// (40,39,38) and (40,41,39).
				triangles[i] = tri + 1 + 1;
				triangles[i + 1] = tri + 1;
				triangles[i + 2] = tri;
				tri++;
				i += 3;
				triangles[i] = tri + 1;
				triangles[i + 1] = tri + 1 + 1;
				triangles[i + 2] = tri;
				tri++;
				i += 3;
			}

			// Vertices are set before triangles because Unity checks triangle indices against the
			// current vertex count.
			mesh.vertices = vertices;
			mesh.normals = normales;
			mesh.uv = uvs;
			mesh.triangles = triangles;

			mesh.RecalculateBounds();
		}
	}
}
