/*
 * Packs vectors, rotations and floats into fixed-point 16-bit integers for network messages. Each
 * value is multiplied by a scale of 1000, 100 or 10, clamped to the short range and truncated
 * toward zero, and decoding multiplies by the matching reciprocal, so precision trades against
 * range: scale 1000 gives steps of 0.001 within about ±32.767, 100 gives 0.01 within about
 * ±327.67, and 10 gives 0.1 within about ±3276.7. The structs write and read their three
 * components in X, Y, Z order.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public static class NetworkCompressionExtensions
    {
        public const int ACCURACY_1000 = 1000;
        public const float ACCURACY_1000_INVERCE = 1f / ACCURACY_1000;
        public const int ACCURACY_100 = 100;
        public const float ACCURACY_100_INVERCE = 1f / ACCURACY_100;
        public const int ACCURACY_10 = 10;
        public const float ACCURACY_10_INVERCE = 1f / ACCURACY_10;

        public static int EncodeDirectionVectorXZ(this Vector3 normalizedVector)
        {
            // Truncation drops digits past the scale; e.g. 0.0127 becomes 12, which decodes to
            // 0.012.
            var x = (short) Mathf.Clamp(normalizedVector.x * ACCURACY_1000, short.MinValue, short.MaxValue);
            var z = (short) Mathf.Clamp(normalizedVector.z * ACCURACY_1000, short.MinValue, short.MaxValue);
            // X goes to the high 16 bits and z, masked to its low 16 bits, to the low half; e.g. x
            // 0.6 and z -0.8 give 600 and -800, stored as 0x0258 and 0xFCE0. The y component is
            // not encoded.
            return (x << 16) | (z & 0xFFFF);
        }

        public static Vector3 DecodeDirectionVectorXZ(this int value)
        {
            // The arithmetic shift and the short casts restore each half's sign, so negative
            // components survive; y decodes as 0.
            var x = (short) (value >> 16);
            var z = (short) (value & 0xFFFF);
            return new Vector3(x * ACCURACY_1000_INVERCE, 0f, z * ACCURACY_1000_INVERCE);
        }

        /// <summary>
        /// Three-axis vector at 0.001 steps, about ±32.767 per axis, sent as three shorts.
        /// </summary>
        [System.Serializable]
        public struct CompressedVectorDirectionXYZ
        {
            public short RawX;
            public short RawY;
            public short RawZ;

            public CompressedVectorDirectionXYZ(Vector3 fromVector3)
            {
                RawX = (short) Mathf.Clamp(fromVector3.x * ACCURACY_1000, short.MinValue, short.MaxValue);
                RawY = (short) Mathf.Clamp(fromVector3.y * ACCURACY_1000, short.MinValue, short.MaxValue);
                RawZ = (short) Mathf.Clamp(fromVector3.z * ACCURACY_1000, short.MinValue, short.MaxValue);
            }

            public CompressedVectorDirectionXYZ(NetworkReader reader)
            {
                RawX = reader.ReadInt16();
                RawY = reader.ReadInt16();
                RawZ = reader.ReadInt16();
            }

            public Vector3 ToVector3()
            {
                return new Vector3(RawX * ACCURACY_1000_INVERCE, RawY * ACCURACY_1000_INVERCE,
                    RawZ * ACCURACY_1000_INVERCE);
            }

            public void Serialize(NetworkWriter writer)
            {
                writer.Write(RawX);
                writer.Write(RawY);
                writer.Write(RawZ);
            }
        }

        /// <summary>
        /// Euler angles at 0.1 degree steps; the ±3276.7 range covers the 0 to 360 degrees Unity
        /// reports.
        /// </summary>
        [System.Serializable]
        public struct CompressedEulerAngles
        {
            public short RawX;
            public short RawY;
            public short RawZ;

            public CompressedEulerAngles(Vector3 fromVector3)
            {
                RawX = (short) Mathf.Clamp(fromVector3.x * ACCURACY_10, short.MinValue, short.MaxValue);
                RawY = (short) Mathf.Clamp(fromVector3.y * ACCURACY_10, short.MinValue, short.MaxValue);
                RawZ = (short) Mathf.Clamp(fromVector3.z * ACCURACY_10, short.MinValue, short.MaxValue);
            }

            public CompressedEulerAngles(NetworkReader reader)
            {
                RawX = reader.ReadInt16();
                RawY = reader.ReadInt16();
                RawZ = reader.ReadInt16();
            }

            public Vector3 ToVector3()
            {
                return new Vector3(RawX * ACCURACY_10_INVERCE, RawY * ACCURACY_10_INVERCE,
                    RawZ * ACCURACY_10_INVERCE);
            }

            public Quaternion ToQuaternion()
            {
                // Assigning eulerAngles rebuilds the rotation from the decoded angles.
                var quaternion = Quaternion.identity;
                quaternion.eulerAngles = ToVector3();
                return quaternion;
            }

            public void Serialize(NetworkWriter writer)
            {
                writer.Write(RawX);
                writer.Write(RawY);
                writer.Write(RawZ);
            }
        }

        /// <summary>
        /// General vector at 0.01 steps, about ±327.67 per axis; values beyond that are clamped.
        /// </summary>
        [System.Serializable]
        public struct CompressedVecotr3
        {
            public short RawX;
            public short RawY;
            public short RawZ;

            public CompressedVecotr3(Vector3 fromVector3)
            {
                RawX = (short) Mathf.Clamp(fromVector3.x * ACCURACY_100, short.MinValue, short.MaxValue);
                RawY = (short) Mathf.Clamp(fromVector3.y * ACCURACY_100, short.MinValue, short.MaxValue);
                RawZ = (short) Mathf.Clamp(fromVector3.z * ACCURACY_100, short.MinValue, short.MaxValue);
            }

            public CompressedVecotr3(NetworkReader reader)
            {
                RawX = reader.ReadInt16();
                RawY = reader.ReadInt16();
                RawZ = reader.ReadInt16();
            }

            public Vector3 ToVector3()
            {
                return new Vector3(RawX * ACCURACY_100_INVERCE, RawY * ACCURACY_100_INVERCE,
                    RawZ * ACCURACY_100_INVERCE);
            }

            public void Serialize(NetworkWriter writer)
            {
                writer.Write(RawX);
                writer.Write(RawY);
                writer.Write(RawZ);
            }
        }

        public static CompressedVectorDirectionXYZ ToCompressedVectorDirectionXYZ(this Vector3 value)
        {
            return new CompressedVectorDirectionXYZ(value);
        }

        public static CompressedEulerAngles ToCompressedEulerAngles(this Vector3 value)
        {
            return new CompressedEulerAngles(value);
        }

        public static CompressedEulerAngles ToCompressedEulerAngles(this Quaternion quaternion)
        {
            // Goes through Unity's eulerAngles, so the compressed angles are the 0 to 360 form of
            // the rotation.
            return quaternion.eulerAngles.ToCompressedEulerAngles();
        }

        public static CompressedVecotr3 ToVecotr3Compressed(this Vector3 value)
        {
            return new CompressedVecotr3(value);
        }

        /// <summary>
        /// Scale 10: e.g. 12.37 becomes 123 and decompresses to 12.3; values beyond about ±3276.7
        /// are clamped.
        /// </summary>
        public static short CompresseFloatToShort(this float value)
        {
            return (short) Mathf.Clamp(value * ACCURACY_10, short.MinValue, short.MaxValue);
        }

        public static float DecompresseShortToFloat(this short value)
        {
            return ACCURACY_10_INVERCE * value;
        }
    }
}
