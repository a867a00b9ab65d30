// Stand-in for the Unity engine (UnityEngine.Bounds): an axis-aligned box given by centre and extents.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
        }

        public Vector3 max
        {
            get { return m_Center + m_Extents; }
        }

        /// <summary>Grows the box to hold the other box too.</summary>
        public void Encapsulate(Bounds bounds)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            Vector3 otherLo = bounds.min;
            Vector3 otherHi = bounds.max;
            lo = new Vector3(Math.Min(lo.x, otherLo.x), Math.Min(lo.y, otherLo.y), Math.Min(lo.z, otherLo.z));
            hi = new Vector3(Math.Max(hi.x, otherHi.x), Math.Max(hi.y, otherHi.y), Math.Max(hi.z, otherHi.z));
            m_Extents = (hi - lo) * 0.5f;
            m_Center = lo + m_Extents;
        }
    }
}
