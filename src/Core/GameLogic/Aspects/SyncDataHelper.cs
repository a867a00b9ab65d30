/*
 * Packs a position with its yaw, and a velocity with a deceleration flag, into two 32-bit ints
 * each for network sync, and unpacks them back into world values. Each axis is scaled by 100,
 * truncated to an int and stored as a 16-bit magnitude. Its sign is kept as a separate bit in the
 * low half of the second int. Packing and unpacking the transform both move the current pair into
 * the Previous properties first, so IsTransformChanged reports whether the latest pack or unpack
 * differed from the one before.
 */
namespace Core.GameLogic.Aspects
{
    using System;
    using UnityEngine;

    [Serializable]
    public partial class SyncDataHelper
    {    
        public int PreviousTransformPartOne { get; private set; }
        public int PreviousTransformPartTwo { get; private set; }
        public int PreviousVelocityPartOne { get; private set; }
        public int PreviousVelicityPartTwo { get; private set; }

        public int TransformPartOne { get; private set; }
        public int TransformPartTwo { get; private set; }
        public int VelocityPartOne { get; private set; }
        public int VelocityPartTwo { get; private set; }

        public bool IsDeceleration = false;
        public bool VelocityIsDeceleration = false;

        public Vector3 NetworkSyncedPosition { get { return networkSyncedPosition; } }
        [SerializeField] private Quaternion networkSyncedRotation;
        public Quaternion NetworkSyncedRotation { get { return networkSyncedRotation; } }
        public Vector3 NetworkSyncedVelocity { get { return networkSyncedVelocity; } }

        public bool IsTransformChanged()
        {
            return TransformPartOne != PreviousTransformPartOne || TransformPartTwo != PreviousTransformPartTwo;
        }

        public bool IsVelocityChanged()
        {
            return VelocityPartOne != PreviousVelocityPartOne || VelocityPartTwo != PreviousVelicityPartTwo;
        }
        
        /// <summary>
        /// Part one holds |x| in its high 16 bits and |y| in its low 16. Part two holds |z| high,
        /// the yaw byte in bits 8 to 15, and the sign bits for x, y and z in bits 2, 1 and 0. The
        /// locals named z and y hold the packed y and z; the assignments below route them to the
        /// matching axes.
        /// </summary>
        public void DecompressionTransformData(int partOne, int partTwo)
        {
            PreviousTransformPartOne = TransformPartOne;
            PreviousTransformPartTwo = TransformPartTwo;

            TransformPartOne = partOne;
            TransformPartTwo = partTwo;

            // Unsigned shift plus mask splits a word into its high and low 16 bits, so
            // each magnitude must stay below 65536, which is 655.35 units after the scale of 100.
            int x = (int)((uint)TransformPartOne >> 16);
            int z = TransformPartOne & 0xFFFF;

            int y = (int)((uint)TransformPartTwo >> 16);
            int optional = TransformPartTwo & 0xFFFF;

            // Subtracting the shifted byte leaves only the low 8 bits, which hold the sign flags.
            byte rotationByte = (byte)(optional >> 8);
            optional = optional - (rotationByte << 8);

            // A byte of 0 gives -180 degrees and 255 gives +180, about 1.41 degrees per step. Only
            // rotation about the up axis survives.
            networkSyncedRotation = Quaternion.AngleAxis(rotationByte * 1.4117647f - 180f, Vector3.up);

            // A clear sign bit negates the axis, so a packed 0 stays 0 either way.
            networkSyncedPosition.x = GetBit(optional, 2) ? x : -x;
            networkSyncedPosition.y = GetBit(optional, 1) ? z : -z;
            networkSyncedPosition.z = GetBit(optional, 0) ? y : -y;

            // Example: magnitudes (150, 200, 325) with the x and z sign bits set yield (1.5, -2.0,
            // 3.25).
            networkSyncedPosition /= 100.0f;
        }
        
        public void CompressionTransformData(Transform syncedTransform)
        {
            // Scaling by 100 and the int casts below keep two decimals, truncated toward zero:
            // 1.239 becomes 123 and reads back as 1.23.
            Vector3 testPos = syncedTransform.position * 100.0f;
            
            // DeltaAngle brings the yaw into -180..180; adding 180 and multiplying by 0.7083333
            // maps that onto 0..255. A yaw of 90 gives 191.25, which is stored as 191 and read
            // back as about 89.6 degrees.
            int optional = (byte)((Mathf.DeltaAngle(0.0f, syncedTransform.eulerAngles.y) + 180f) * .7083333f) << 8; //фиксируем поворот персонажа
            optional |= (testPos.x > 0 ? 1 << 2 : 0); // Записываем знак Х
            optional |= (testPos.y > 0 ? 1 << 1 : 0); // Записываем знак Y
            optional |= (testPos.z > 0 ? 1 : 0); // Записываем знак Z

            PreviousTransformPartOne = TransformPartOne;
            PreviousTransformPartTwo = TransformPartTwo;
            TransformPartOne = Math.Abs((int)(testPos.x)) << 16;
            TransformPartOne |= Math.Abs((int)testPos.y);
            TransformPartTwo = Math.Abs((int)(testPos.z)) << 16;
            TransformPartTwo |= optional;
        }

        /// <summary>
        /// Same layout as the transform, except that bit 3 of the low half carries the deceleration
        /// flag and there is no yaw byte. The halves are split with a signed shift and a
        /// subtraction instead of a mask.
        /// </summary>
        public void DecompressionVelocityData(int partOne, int partTwo)
        {
            PreviousVelocityPartOne = VelocityPartOne;
            PreviousVelicityPartTwo = VelocityPartTwo;

            VelocityPartOne = partOne;
            VelocityPartTwo = partTwo;

            int x = partOne >> 16;
            int z = partOne - (x << 16);

            int y = partTwo >> 16;
            int optional = partTwo - (y << 16);

            VelocityIsDeceleration = GetBit(optional, 3);

            networkSyncedVelocity.x = GetBit(optional, 2) ? x : -x;
            networkSyncedVelocity.y = GetBit(optional, 1) ? z : -z;
            networkSyncedVelocity.z = GetBit(optional, 0) ? y : -y;

            networkSyncedVelocity /= 100.0f;
        }

        /// <summary>
        /// This does not move the current values into the Previous properties. IsVelocityChanged
        /// after a local compression therefore compares against whatever the last decompression
        /// left there.
        /// </summary>
        public void CompressionVelocityData(Vector3 velocity, bool isDecelerating)
        {
            Vector3 vel = velocity * 100.0f;

            int optional = (isDecelerating ? 1 : 0) << 3;
            optional |= (vel.x > 0 ? 1 << 2 : 0); // Записываем знак Х
            optional |= (vel.y > 0 ? 1 << 1 : 0); // Записываем знак Y
            optional |= (vel.z > 0 ? 1 : 0); // Записываем знак Z

            VelocityPartOne = Math.Abs((int)(vel.x)) << 16;
            VelocityPartOne |= Math.Abs((int)(vel.y));
            VelocityPartTwo = Math.Abs((int)(vel.z)) << 16;
            VelocityPartTwo |= optional;
        }

        /// <summary>
        /// True when the given zero-based bit is set; bit 0 is the lowest.
        /// </summary>
        private bool GetBit(int b, int bitNumber)
        {
            return ((b & (1 << bitNumber)) != 0);
        }
    }
}
