// Stand-in for the Unity engine (UnityEngine.Matrix4x4): a 4x4 transform matrix (column vectors, m<row><column>).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Matrix4x4
    {
        /// <summary>
        /// These elements are internal in this stub, whereas Unity exposes m00 through m33 as
        /// public fields.
        /// </summary>
        internal float m00, m10, m20, m30;
        internal float m01, m11, m21, m31;
        internal float m02, m12, m22, m32;
        internal float m03, m13, m23, m33;

        /// <summary>The transform of an object at from that looks towards to, its y axis leaning towards up.</summary>
        public static Matrix4x4 LookAt(Vector3 from, Vector3 to, Vector3 up)
        {
            Vector3 zAxis = (to - from).normalized;
            Vector3 xAxis = Vector3.Cross(up, zAxis).normalized;
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            if (zAxis.sqrMagnitude == 0f || xAxis.sqrMagnitude == 0f)
            {
                // No direction, or up along it: fall back on the rotation that LookRotation picks.
                Quaternion rotation = Quaternion.LookRotation(to - from, up);
                xAxis = rotation * Vector3.right;
                yAxis = rotation * Vector3.up;
                zAxis = rotation * Vector3.forward;
            }
            Matrix4x4 m = new Matrix4x4();
            m.m00 = xAxis.x; m.m01 = yAxis.x; m.m02 = zAxis.x; m.m03 = from.x;
            m.m10 = xAxis.y; m.m11 = yAxis.y; m.m12 = zAxis.y; m.m13 = from.y;
            m.m20 = xAxis.z; m.m21 = yAxis.z; m.m22 = zAxis.z; m.m23 = from.z;
            m.m33 = 1f;
            return m;
        }

        /// <summary>Translation, rotation and scale as one matrix: scale first, then rotate, then move.</summary>
        internal static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            // TRS is internal here, whereas Unity's Matrix4x4.TRS is public.
            Vector3 xAxis = rotation * new Vector3(scale.x, 0f, 0f);
            Vector3 yAxis = rotation * new Vector3(0f, scale.y, 0f);
            Vector3 zAxis = rotation * new Vector3(0f, 0f, scale.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = xAxis.x; m.m01 = yAxis.x; m.m02 = zAxis.x; m.m03 = position.x;
            m.m10 = xAxis.y; m.m11 = yAxis.y; m.m12 = zAxis.y; m.m13 = position.y;
            m.m20 = xAxis.z; m.m21 = yAxis.z; m.m22 = zAxis.z; m.m23 = position.z;
            m.m33 = 1f;
            return m;
        }

        /// <summary>Transforms a point by the rotation, scale and translation parts (the projective row is ignored).</summary>
        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return new Vector3(
                m00 * point.x + m01 * point.y + m02 * point.z + m03,
                m10 * point.x + m11 * point.y + m12 * point.z + m13,
                m20 * point.x + m21 * point.y + m22 * point.z + m23);
        }

        private float Get(int row, int column)
        {
            switch (row + column * 4)
            {
                case 0: return m00;
                case 1: return m10;
                case 2: return m20;
                case 3: return m30;
                case 4: return m01;
                case 5: return m11;
                case 6: return m21;
                case 7: return m31;
                case 8: return m02;
                case 9: return m12;
                case 10: return m22;
                case 11: return m32;
                case 12: return m03;
                case 13: return m13;
                case 14: return m23;
                default: return m33;
            }
        }

        private static Matrix4x4 FromArray(double[] e)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (float)e[0]; m.m01 = (float)e[1]; m.m02 = (float)e[2]; m.m03 = (float)e[3];
            m.m10 = (float)e[4]; m.m11 = (float)e[5]; m.m12 = (float)e[6]; m.m13 = (float)e[7];
            m.m20 = (float)e[8]; m.m21 = (float)e[9]; m.m22 = (float)e[10]; m.m23 = (float)e[11];
            m.m30 = (float)e[12]; m.m31 = (float)e[13]; m.m32 = (float)e[14]; m.m33 = (float)e[15];
            return m;
        }

        /// <summary>The inverse matrix; all zeros when the matrix cannot be inverted.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                // Gauss-Jordan elimination with partial pivoting, in double precision; row-major working copies.
                double[] a = new double[16];
                double[] inv = new double[16];
                for (int row = 0; row < 4; row++)
                {
                    for (int column = 0; column < 4; column++)
                    {
                        a[row * 4 + column] = Get(row, column);
                        inv[row * 4 + column] = row == column ? 1.0 : 0.0;
                    }
                }
                for (int column = 0; column < 4; column++)
                {
                    int pivot = column;
                    for (int row = column + 1; row < 4; row++)
                    {
                        if (Math.Abs(a[row * 4 + column]) > Math.Abs(a[pivot * 4 + column]))
                        {
                            pivot = row;
                        }
                    }
                    if (Math.Abs(a[pivot * 4 + column]) < 1e-12)
                    {
                        return new Matrix4x4();
                    }
                    if (pivot != column)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            double t = a[column * 4 + k];
                            a[column * 4 + k] = a[pivot * 4 + k];
                            a[pivot * 4 + k] = t;
                            t = inv[column * 4 + k];
                            inv[column * 4 + k] = inv[pivot * 4 + k];
                            inv[pivot * 4 + k] = t;
                        }
                    }
                    double scale = 1.0 / a[column * 4 + column];
                    for (int k = 0; k < 4; k++)
                    {
                        a[column * 4 + k] *= scale;
                        inv[column * 4 + k] *= scale;
                    }
                    for (int row = 0; row < 4; row++)
                    {
                        if (row == column)
                        {
                            continue;
                        }
                        double factor = a[row * 4 + column];
                        if (factor == 0.0)
                        {
                            continue;
                        }
                        for (int k = 0; k < 4; k++)
                        {
                            a[row * 4 + k] -= factor * a[column * 4 + k];
                            inv[row * 4 + k] -= factor * inv[column * 4 + k];
                        }
                    }
                }
                return FromArray(inv);
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            // Each product is taken in float but the sums are kept in double before the cast back,
            // whereas Unity's operator sums in float, so results can differ from Unity's in the
            // last bits.
            double[] e = new double[16];
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += lhs.Get(row, k) * rhs.Get(k, column);
                    }
                    e[row * 4 + column] = sum;
                }
            }
            return FromArray(e);
        }
    }
}
