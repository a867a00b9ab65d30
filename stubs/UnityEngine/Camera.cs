// Stand-in for the Unity engine: Camera, a perspective camera whose projection is computed from its transform, field of view, clip planes and the screen; nothing is rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_FieldOfView = 60f;
        private float m_NearClipPlane = 0.3f;
        private float m_FarClipPlane = 1000f;
        private RenderTexture m_TargetTexture;

        /// <summary>The first enabled camera of an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }

                return null;
            }
        }

        /// <summary>The vertical field of view, in degrees.</summary>
        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        public float farClipPlane
        {
            get { return m_FarClipPlane; }
            set { m_FarClipPlane = value; }
        }

        /// <summary>The texture that the camera draws into instead of the screen, or null.</summary>
        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        /// <summary>Width in pixels of what the camera draws into: its target texture, else the screen.</summary>
        internal int pixelWidth
        {
            get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
        }

        internal int pixelHeight
        {
            get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
        }

        internal float aspect
        {
            get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
        }

        /// <summary>World to camera space, where the camera looks down -z (its object's scale is ignored).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)).inverse;
            }
        }

        /// <summary>The perspective projection from camera space to clip space (OpenGL's convention, depth -1..1).</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float f = 1f / (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
                float near = m_NearClipPlane, far = m_FarClipPlane;
                var m = new Matrix4x4();
                m.m00 = f / aspect;
                m.m11 = f;
                m.m22 = -(far + near) / (far - near);
                m.m23 = -2f * far * near / (far - near);
                m.m32 = -1f;
                return m;
            }
        }

        /// <summary>A world point as (x, y) in 0..1 across the view from its lower left corner, and z its distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f) * local.z;
            float halfWidth = halfHeight * aspect;
            return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
        }

        /// <summary>A world point as pixels from the lower left corner of the screen (or target texture), z its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        /// <summary>The ray from the near plane through a screen pixel (z is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tanHalf = (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
            float x = (2f * position.x / pixelWidth - 1f) * tanHalf * aspect;
            float y = (2f * position.y / pixelHeight - 1f) * tanHalf;
            Vector3 direction = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + direction * m_NearClipPlane, direction);
        }
    }
}
