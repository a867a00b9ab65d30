// Stand-in for the Unity engine's navigation (UnityEngine.AI): no navigation mesh is baked here, so queries find no point, and obstacles only hold their settings.
namespace UnityEngine.AI
{
    public enum NavMeshObstacleShape
    {
        Capsule = 0,
        Box = 1
    }

    /// <summary>A point found on the navigation mesh; with no mesh here, none is ever found.</summary>
    public struct NavMeshHit
    {
        public Vector3 position { get; }
    }

    /// <summary>The corners of a path found on the navigation mesh.</summary>
    public class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        public void ClearCorners()
        {
            m_Corners = new Vector3[0];
        }
    }

    public class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>A path between two points of the navigation mesh: there is no mesh, so none (false, path cleared).</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.ClearCorners();
            return false;
        }

        /// <summary>The nearest point of the navigation mesh within maxDistance: there is no mesh, so none (false).</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            return false;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        private NavMeshObstacleShape m_Shape = NavMeshObstacleShape.Box;
        private Vector3 m_Center;
        private Vector3 m_Size = Vector3.one;
        private float m_Radius = 0.5f;
        private float m_Height = 1f;
        private bool m_Carving;

        public NavMeshObstacleShape shape
        {
            get { return m_Shape; }
            set { m_Shape = value; }
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>Whether the obstacle cuts a hole in the navigation mesh (which here does not exist).</summary>
        public bool carving
        {
            get { return m_Carving; }
            set { m_Carving = value; }
        }
    }
}
