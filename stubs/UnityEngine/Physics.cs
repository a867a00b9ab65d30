// Stand-in for the Unity engine: colliders, rigidbodies and Physics. Colliders know their shape, bounds and ray hits, and Physics casts rays on the scenes' colliders; nothing moves or collides; the engine's own bookkeeping of triggers tells colliders that come to overlap a trigger, and leave it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Distance = distance;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        public float distance
        {
            get { return m_Distance; }
        }
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>The world-space box around the collider's shape.</summary>
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        /// <summary>Casts the ray against this collider alone; a ray that starts inside the shape does not hit it.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!m_Enabled || !gameObject.activeInHierarchy || !Intersect(ray, out float distance) || distance > maxDistance)
            {
                return false;
            }

            hitInfo = new RaycastHit(this, ray.origin + ray.direction * distance, distance);
            return true;
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>Where the ray first enters the shape, as a distance along it.</summary>
        internal virtual bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }

        /// <summary>The ray in the object's own space; its parameter still measures world distance.</summary>
        internal void LocalRay(Ray ray, out Vector3 origin, out Vector3 direction)
        {
            origin = transform.InverseTransformPoint(ray.origin);
            direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
        }

        /// <summary>The world box around a box given in the object's own space.</summary>
        internal Bounds WorldBoxBounds(Vector3 center, Vector3 size)
        {
            Vector3 half = size * 0.5f;
            var box = new Bounds(transform.TransformPoint(center - half), Vector3.zero);
            for (int corner = 1; corner < 8; corner++)
            {
                var local = new Vector3(
                    (corner & 1) == 0 ? -half.x : half.x,
                    (corner & 2) == 0 ? -half.y : half.y,
                    (corner & 4) == 0 ? -half.z : half.z);
                box.Encapsulate(new Bounds(transform.TransformPoint(center + local), Vector3.zero));
            }

            return box;
        }

        internal static bool IntersectSphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
        {
            Vector3 offset = origin - center;
            float b = Vector3.Dot(offset, direction);
            float c = Vector3.Dot(offset, offset) - radius * radius;
            float discriminant = b * b - c;
            distance = discriminant < 0f ? -1f : -b - (float)Math.Sqrt(discriminant);
            return c > 0f && distance >= 0f;
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center;
        private Vector3 m_Size = Vector3.one;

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

        internal override Bounds WorldBounds()
        {
            return WorldBoxBounds(m_Center, m_Size);
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            LocalRay(ray, out Vector3 origin, out Vector3 direction);
            Vector3 min = m_Center - m_Size * 0.5f, max = m_Center + m_Size * 0.5f;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-12f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        return false;
                    }

                    continue;
                }

                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
                if (enter > exit)
                {
                    return false;
                }
            }

            distance = enter;
            return enter >= 0f;
        }
    }

    public class SphereCollider : Collider
    {
        private Vector3 m_Center;
        private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        /// <summary>The sphere's radius in the world: scaled by the largest axis scale.</summary>
        private float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return m_Radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }

        internal override Bounds WorldBounds()
        {
            return new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * WorldRadius));
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            return IntersectSphere(ray.origin, ray.direction, transform.TransformPoint(m_Center), WorldRadius, out distance);
        }
    }

    /// <summary>A capsule along the object's y axis.</summary>
    public class CapsuleCollider : Collider
    {
        private Vector3 m_Center;
        private float m_Radius = 0.5f;
        private float m_Height = 2f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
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

        /// <summary>The world centres of the two end spheres and their radius: the radius scaled by the larger of the x and z scales.</summary>
        private void WorldSegment(out Vector3 a, out Vector3 b, out float worldRadius)
        {
            Vector3 scale = transform.lossyScale;
            worldRadius = m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
            float halfHeight = Math.Max(m_Height * 0.5f * Math.Abs(scale.y), worldRadius);
            Vector3 axis = transform.rotation * Vector3.up;
            Vector3 middle = transform.TransformPoint(m_Center);
            a = middle - axis * (halfHeight - worldRadius);
            b = middle + axis * (halfHeight - worldRadius);
        }

        internal override Bounds WorldBounds()
        {
            WorldSegment(out Vector3 a, out Vector3 b, out float r);
            var box = new Bounds(a, Vector3.one * (2f * r));
            box.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
            return box;
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            WorldSegment(out Vector3 a, out Vector3 b, out float r);
            Vector3 axis = b - a, fromA = ray.origin - a;
            float axisLength2 = Vector3.Dot(axis, axis);
            float axisDir = Vector3.Dot(axis, ray.direction);
            float axisFrom = Vector3.Dot(axis, fromA);
            float qa = axisLength2 - axisDir * axisDir;
            float qb = axisLength2 * Vector3.Dot(ray.direction, fromA) - axisFrom * axisDir;
            float qc = axisLength2 * Vector3.Dot(fromA, fromA) - axisFrom * axisFrom - r * r * axisLength2;
            float h = qb * qb - qa * qc;
            if (qa > 1e-12f && h >= 0f)
            {
                // The side of the cylinder between the two end spheres.
                distance = (-qb - (float)Math.Sqrt(h)) / qa;
                float along = axisFrom + distance * axisDir;
                if (along > 0f && along < axisLength2 && distance >= 0f && qc > 0f)
                {
                    return true;
                }
            }

            bool hitA = IntersectSphere(ray.origin, ray.direction, a, r, out float ta);
            bool hitB = IntersectSphere(ray.origin, ray.direction, b, r, out float tb);
            distance = hitA && hitB ? Math.Min(ta, tb) : hitA ? ta : tb;
            return hitA || hitB;
        }
    }

    public class MeshCollider : Collider
    {
        private Mesh m_SharedMesh;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }

        internal override Bounds WorldBounds()
        {
            return m_SharedMesh == null ? base.WorldBounds() : WorldBoxBounds(m_SharedMesh.bounds.center, m_SharedMesh.bounds.size);
        }

        /// <summary>The nearest triangle that the ray crosses, from either side.</summary>
        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = float.PositiveInfinity;
            if (m_SharedMesh == null)
            {
                return false;
            }

            LocalRay(ray, out Vector3 origin, out Vector3 direction);
            Vector3[] vertices = m_SharedMesh.VerticesRaw;
            int[] triangles = m_SharedMesh.TrianglesRaw;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 v0 = vertices[triangles[i]];
                Vector3 edge1 = vertices[triangles[i + 1]] - v0, edge2 = vertices[triangles[i + 2]] - v0;
                Vector3 p = Vector3.Cross(direction, edge2);
                float det = Vector3.Dot(edge1, p);
                if (Math.Abs(det) < 1e-12f)
                {
                    continue;
                }

                Vector3 s = origin - v0;
                float u = Vector3.Dot(s, p) / det;
                Vector3 q = Vector3.Cross(s, edge1);
                float v = Vector3.Dot(direction, q) / det;
                float t = Vector3.Dot(edge2, q) / det;
                if (u >= 0f && v >= 0f && u + v <= 1f && t >= 0f && t < distance)
                {
                    distance = t;
                }
            }

            return !float.IsPositiveInfinity(distance);
        }
    }

    /// <summary>What the engine passes to OnCollisionEnter and the like; with no physics world, none is ever made.</summary>
    public class Collision
    {
        public Collider collider { get; }
    }

    public class Rigidbody : Component
    {
        private float m_Mass = 1f;
        private bool m_UseGravity = true;
        private bool m_IsKinematic;
        private bool m_FreezeRotation;
        private RigidbodyInterpolation m_Interpolation;
        [NonSerialized] private Vector3 m_Velocity;

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool freezeRotation
        {
            get { return m_FreezeRotation; }
            set { m_FreezeRotation = value; }
        }

        public RigidbodyInterpolation interpolation
        {
            get { return m_Interpolation; }
            set { m_Interpolation = value; }
        }

        /// <summary>Held as set; no physics step moves the body.</summary>
        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }
    }

    /// <summary>The physics world: rays hit the scenes' colliders; nothing moves or collides.</summary>
    public class Physics
    {
        private static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The world's gravity, set by the game or left at Earth's pull downwards.</summary>
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Every layer but the one that rays ignore (2).</summary>
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>The nearest hit of the ray on the colliders of the scenes' active objects on the mask's layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>The ray's hits on the colliders of the scenes' active objects on the mask's layers, nearest first.</summary>
        private static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Engine.FindObjects(typeof(Collider), false).Cast<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out RaycastHit hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }

            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        /// <summary>
        /// After a physics step, as the engine does: two enabled colliders of active objects, one of them a trigger and
        /// one with a rigidbody, whose bounds have come to overlap send OnTriggerEnter to each other's object, and
        /// OnTriggerExit once they no longer overlap (none for a collider that is gone or off).
        /// </summary>
        internal static void SendTriggerMessages()
        {
            Collider[] colliders = Engine.FindObjects(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (Triggers(colliders[i], colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }

            foreach ((Collider a, Collider b) in now.Where(pair => !touching.Contains(pair)).ToArray())
            {
                Send("OnTriggerEnter", a, b);
            }

            foreach ((Collider a, Collider b) in touching.Where(pair => !now.Contains(pair) && On(pair.Item1) && On(pair.Item2)).ToArray())
            {
                Send("OnTriggerExit", a, b);
            }

            touching = now;
        }

        private static bool Triggers(Collider a, Collider b)
        {
            Bounds one = a.bounds, other = b.bounds;
            return a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && !ignoredPairs.Contains((a, b))
                && (a.GetComponentInParent<Rigidbody>() != null || b.GetComponentInParent<Rigidbody>() != null)
                && one.min.x <= other.max.x && other.min.x <= one.max.x && one.min.y <= other.max.y && other.min.y <= one.max.y
                && one.min.z <= other.max.z && other.min.z <= one.max.z;
        }

        private static bool On(Collider collider)
        {
            return Object.IsAlive(collider) && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        /// <summary>The message to the behaviours of each collider's object, with the other collider.</summary>
        private static void Send(string message, Collider a, Collider b)
        {
            foreach ((Collider to, Collider other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour behaviour in to.GetComponents<MonoBehaviour>())
                {
                    Engine.Call(behaviour, message, other);
                }
            }
        }

        /// <summary>Records that the two colliders are (or are no longer) to pass through each other.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredPairs.Add((collider1, collider2));
                ignoredPairs.Add((collider2, collider1));
            }
            else
            {
                ignoredPairs.Remove((collider1, collider2));
                ignoredPairs.Remove((collider2, collider1));
            }
        }
    }
}
