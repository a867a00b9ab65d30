// Stand-in for the Unity engine (UnityEngine.Quaternion): rotations with Unity's conventions (degrees; Euler order Z, X, Y).
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Quaternion
    {
        private const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        /// <summary>
        /// This constructor is internal here, whereas Unity's Quaternion(x, y, z, w) constructor is
        /// public.
        /// </summary>
        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>The rotation as angles in degrees, each in [0, 360): about z first, then x, then y.</summary>
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
            set { this = Euler(value); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            // Applied to a vector: z first, then x, then y (all about the fixed axes).
            return AngleAxisNormalized(y, Vector3.up) * AngleAxisNormalized(x, Vector3.right) * AngleAxisNormalized(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float length = axis.magnitude;
            if (length < Vector3.kEpsilon)
            {
                return identity;
            }
            return AngleAxisNormalized(angle, axis / length);
        }

        private static Quaternion AngleAxisNormalized(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360.0;
            float sin = (float)Math.Sin(half);
            return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        /// <summary>The rotation whose z axis points along forward and whose y axis leans towards upwards.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 zAxis = forward.normalized;
            // A zero forward gives identity here without any message; Unity also returns identity
            // but logs that the look rotation viewing vector is zero.
            if (zAxis.sqrMagnitude == 0f)
            {
                return identity;
            }
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            if (xAxis.sqrMagnitude < Vector3.kEpsilonNormalSqrt)
            {
                // Up is parallel to forward: any roll will do, take the shortest turn from +z.
                return FromToRotation(Vector3.forward, zAxis);
            }
            xAxis = xAxis.normalized;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            return FromAxes(xAxis, yAxis, zAxis);
        }

        /// <summary>The shortest rotation that turns direction from onto direction to.</summary>
        internal static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized;
            Vector3 b = to.normalized;
            if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f)
            {
                return identity;
            }
            float dot = Vector3.Dot(a, b);
            if (dot < -1f + kEpsilon)
            {
                Vector3 axis = Vector3.Cross(a, Math.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
                return AngleAxis(180f, axis);
            }
            Vector3 cross = Vector3.Cross(a, b);
            return Normalize(new Quaternion(cross.x, cross.y, cross.z, 1f + dot));
        }

        /// <summary>The rotation whose rotation matrix has the given orthonormal columns.</summary>
        private static Quaternion FromAxes(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
        {
            float m00 = xAxis.x, m01 = yAxis.x, m02 = zAxis.x;
            float m10 = xAxis.y, m11 = yAxis.y, m12 = zAxis.y;
            float m20 = xAxis.z, m21 = yAxis.z, m22 = zAxis.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        /// <summary>
        /// Normalize, Inverse, Dot and FromToRotation are internal in this stub, whereas Unity
        /// declares them public.
        /// </summary>
        internal static Quaternion Normalize(Quaternion q)
        {
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (length < Mathf.Epsilon)
            {
                return identity;
            }
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float sqrLength = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (sqrLength == 0f)
            {
                return identity;
            }
            return new Quaternion(-q.x / sqrLength, -q.y / sqrLength, -q.z / sqrLength, q.w / sqrLength);
        }

        internal static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        private static Vector3 ToEuler(Quaternion q)
        {
            // Rotation matrix entries needed for R = Ry * Rx * Rz.
            float r01 = 2f * (q.x * q.y - q.w * q.z);
            float r00 = 1f - 2f * (q.y * q.y + q.z * q.z);
            float r02 = 2f * (q.x * q.z + q.w * q.y);
            float r10 = 2f * (q.x * q.y + q.w * q.z);
            float r11 = 1f - 2f * (q.x * q.x + q.z * q.z);
            float r12 = 2f * (q.y * q.z - q.w * q.x);
            float r22 = 1f - 2f * (q.x * q.x + q.y * q.y);

            float sinX = -r12;
            double cosX = Math.Sqrt(r02 * r02 + r22 * r22);
            double ax, ay, az;
            if (cosX > 0.0001)
            {
                ax = Math.Atan2(sinX, cosX);
                ay = Math.Atan2(r02, r22);
                az = Math.Atan2(r10, r11);
            }
            else
            {
                // Gimbal lock: the y and z turns share one axis, put it all into y.
                ax = sinX > 0f ? Math.PI / 2 : -Math.PI / 2;
                ay = sinX > 0f ? Math.Atan2(r01, r00) : Math.Atan2(-r01, r00);
                az = 0.0;
            }
            return new Vector3(WrapDegrees(ax), WrapDegrees(ay), WrapDegrees(az));
        }

        private static float WrapDegrees(double radians)
        {
            float degrees = (float)(radians * 180.0 / Math.PI);
            degrees %= 360f;
            if (degrees <= 0f)
            {
                // Also turns -0 into 0.
                degrees += 360f;
            }
            return degrees >= 360f ? 0f : degrees;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            Vector3 axis = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 t = 2f * Vector3.Cross(axis, point);
            return point + rotation.w * t + Vector3.Cross(axis, t);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F1", CultureInfo.InvariantCulture) + ", " + y.ToString("F1", CultureInfo.InvariantCulture) + ", "
                + z.ToString("F1", CultureInfo.InvariantCulture) + ", " + w.ToString("F1", CultureInfo.InvariantCulture) + ")";
        }
    }
}
