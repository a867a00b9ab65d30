using System;

namespace DalroNix
{
    /// <summary>
    /// Width of a floating-point value: Double is 64-bit, Single is 32-bit.
    /// </summary>
    public enum FloatSize
    {
        Double,
        Single,
    }

    /// <summary>
    /// Integer width and sign; members run in pairs from widest to narrowest, unsigned first.
    /// </summary>
    public enum IntegerSize
    {
        /// Unsigned 64 bit integer.
        UInt64,
        /// Signed 64 bit integer.
        Int64,

        /// Unsigned 32 bit integer.
        UInt32,
        /// Signed 32 bit integer.
        Int32,

        /// Unsigned 16 bit integer.
        UInt16,
        /// Signed 16 bit integer.
        Int16,

        /// Unsigned 8 bit integer.
        UInt8,
        /// Signed 8 bit integer.
        Int8
    }
}
