// Stand-in for UNet's ids (UnityEngine.Networking): NetworkInstanceId (an object's net id) and NetworkHash128 (a prefab's asset id).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        private readonly uint value;

        public NetworkInstanceId(uint value)
        {
            this.value = value;
        }

        public uint Value
        {
            get { return value; }
        }

        public bool Equals(NetworkInstanceId other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (int)value;
        }

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b)
        {
            return a.value != b.value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public struct NetworkHash128 : IEquatable<NetworkHash128>
    {
        internal readonly ulong low;
        internal readonly ulong high;

        internal NetworkHash128(ulong low, ulong high)
        {
            this.low = low;
            this.high = high;
        }

        /// <summary>The 128 bits of the MD5 of the name's UTF-8 bytes: the same name gives the same id on every side.</summary>
        internal static NetworkHash128 FromName(string name)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(name ?? string.Empty));
            return new NetworkHash128(BitConverter.ToUInt64(hash, 0), BitConverter.ToUInt64(hash, 8));
        }

        /// <summary>
        /// Internal in this stub, so game code cannot call it; in UNet, NetworkHash128.IsValid is
        /// public.
        /// </summary>
        internal bool IsValid()
        {
            return low != 0 || high != 0;
        }

        public bool Equals(NetworkHash128 other)
        {
            return low == other.low && high == other.high;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkHash128 other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (low ^ high).GetHashCode();
        }

        public static bool operator ==(NetworkHash128 a, NetworkHash128 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(NetworkHash128 a, NetworkHash128 b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return high.ToString("x16") + low.ToString("x16");
        }
    }
}
