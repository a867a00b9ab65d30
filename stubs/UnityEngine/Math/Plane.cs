// Stand-in for the Unity engine (UnityEngine.Plane): a plane given by a unit normal and its distance from the origin.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        /// <summary>The plane through inPoint facing inNormal (normalized).</summary>
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        /// <summary>
        /// Distance along the ray to the plane; false when the ray is parallel to the plane or
        /// points away from it (enter is then 0 or negative).
        /// </summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Abs(vdot) < 1e-6f)
            {
                enter = 0f;
                return false;
            }

            enter = ndot / vdot;
            return enter > 0f;
        }

        internal Vector3 normal
        {
            get { return m_Normal; }
        }

        internal float distance
        {
            get { return m_Distance; }
        }
    }
}
