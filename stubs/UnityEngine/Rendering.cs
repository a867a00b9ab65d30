// Stand-in for the Unity engine: renderers, meshes, Graphics, Gizmos and QualitySettings; they hold what is set on them and nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        private string m_SortingLayerName = "Default";
        // Whether the materials are this renderer's own copies (made on the first read of material or materials).
        [NonSerialized] private bool instanced;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value); }
        }

        internal Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The first material; reading it gives this renderer its own copies of the shared materials, as the engine does.</summary>
        public Material material
        {
            get
            {
                Instantiate();
                return sharedMaterial;
            }
            set
            {
                SetFirst(value);
                instanced = true;
            }
        }

        /// <summary>A new array of this renderer's own materials (copied from the shared ones on first read).</summary>
        public Material[] materials
        {
            get
            {
                Instantiate();
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                instanced = true;
            }
        }

        private void SetFirst(Material value)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }

            m_Materials[0] = value;
        }

        private void Instantiate()
        {
            if (instanced)
            {
                return;
            }

            instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Transform[] m_Bones = new Transform[0];
        private Transform m_RootBone;

        public Transform[] bones
        {
            get { return (Transform[])m_Bones.Clone(); }
            set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
        }

        public Transform rootBone
        {
            get { return m_RootBone; }
            set { m_RootBone = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        private float m_StartWidth = 1f;
        private float m_EndWidth = 1f;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        internal float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        internal float endWidth
        {
            get { return m_EndWidth; }
            set { m_EndWidth = value; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }

            m_Positions[index] = position;
        }

        /// <summary>Sets the first positions from the array; the count stays as it is.</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        /// <summary>The old name for setting positionCount.</summary>
        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        /// <summary>The old name for setting startWidth and endWidth.</summary>
        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }
    }

    public class TrailRenderer : Renderer
    {
        private float m_Time = 5f;

        /// <summary>How long, in seconds, a point of the trail lasts.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>Removes the trail's points; nothing moves a trail here, so it has none to remove.</summary>
        public void Clear()
        {
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh mesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_UV = new Vector2[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        /// <summary>Vertex indices, three per triangle; each must name a vertex.</summary>
        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set
            {
                int[] indices = value ?? new int[0];
                if (indices.Length % 3 != 0 || Array.Exists(indices, i => i < 0 || i >= m_Vertices.Length))
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices, or the count is not a multiple of 3.");
                    return;
                }

                m_Triangles = (int[])indices.Clone();
            }
        }

        /// <summary>The box around the vertices, in the mesh's own space.</summary>
        internal Bounds bounds
        {
            get { return m_Bounds; }
        }

        /// <summary>Removes the vertices, their data and the triangles.</summary>
        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_UV = new Vector2[0];
            m_Triangles = new int[0];
            m_Bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }

            var box = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 vertex in m_Vertices)
            {
                box.Encapsulate(new Bounds(vertex, Vector3.zero));
            }

            m_Bounds = box;
        }

        internal Vector3[] VerticesRaw
        {
            get { return m_Vertices; }
        }

        internal int[] TrianglesRaw
        {
            get { return m_Triangles; }
        }
    }

    public class Graphics
    {
        /// <summary>Draws source into dest through a material on the graphics card; there is none here, so nothing changes.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    /// <summary>Editor drawing aids: the colour and matrix are kept; the shapes are not drawn.</summary>
    public class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
        {
        }
    }

    /// <summary>The project's quality levels: this build has one, "Default", which is the current one.</summary>
    public class QualitySettings
    {
        private static readonly string[] levelNames = { "Default" };

        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return 0;
        }
    }
}
