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
