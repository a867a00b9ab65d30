// Stand-in for UNet's NetworkReader (UnityEngine.Networking): reads back, in order, the bytes that NetworkWriter writes.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class NetworkReader
    {
        private readonly byte[] buffer;
        private int position;

        public NetworkReader(byte[] buffer)
        {
            this.buffer = buffer ?? new byte[0];
        }

        /// <summary>The number of bytes read so far.</summary>
        public int Position
        {
            get { return position; }
        }

        /// <summary>The total number of bytes in the buffer.</summary>
        public int Length
        {
            get { return buffer.Length; }
        }

        public byte ReadByte()
        {
            Need(1);
            return buffer[position++];
        }

        public bool ReadBoolean()
        {
            return ReadByte() != 0;
        }

        public short ReadInt16()
        {
            return (short)ReadUInt16();
        }

        public ushort ReadUInt16()
        {
            Need(2);
            ushort value = (ushort)(buffer[position] | (buffer[position + 1] << 8));
            position += 2;
            return value;
        }

        public int ReadInt32()
        {
            return (int)ReadUInt32();
        }

        public uint ReadUInt32()
        {
            Need(4);
            uint value = 0;
            for (int i = 0; i < 4; i++)
            {
                value |= (uint)buffer[position++] << (8 * i);
            }
            return value;
        }

        public ulong ReadUInt64()
        {
            Need(8);
            ulong value = 0;
            for (int i = 0; i < 8; i++)
            {
                value |= (ulong)buffer[position++] << (8 * i);
            }
            return value;
        }

        public float ReadSingle()
        {
            return BitConverter.Int32BitsToSingle((int)ReadUInt32());
        }

        /// <summary>
        /// The length comes as a packed integer here, whereas UNet's NetworkReader reads a two-byte
        /// length before a string.
        /// </summary>
        public string ReadString()
        {
            int count = (int)ReadPackedUInt32();
            Need(count);
            string value = Encoding.UTF8.GetString(buffer, position, count);
            position += count;
            return value;
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public NetworkHash128 ReadNetworkHash128()
        {
            ulong low = ReadUInt64();
            ulong high = ReadUInt64();
            return new NetworkHash128(low, high);
        }

        /// <summary>
        /// This reads a varint of seven bits per byte, low bits first. UNet's own packed format
        /// differs: values up to 240 fit in one byte, and a larger first byte gives the length. So
        /// these bytes match only this stub's NetworkWriter.
        /// </summary>
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
            throw new IndexOutOfRangeException("NetworkReader: packed integer longer than five bytes");
        }

        public byte[] ReadBytesAndSize()
        {
            int count = (int)ReadPackedUInt32();
            Need(count);
            byte[] bytes = new byte[count];
            Array.Copy(buffer, position, bytes, 0, count);
            position += count;
            return bytes;
        }

        public T ReadMessage<T>() where T : MessageBase, new()
        {
            T message = new T();
            message.Deserialize(this);
            return message;
        }

        private void Need(int count)
        {
            if (count < 0 || position + count > buffer.Length)
            {
                throw new IndexOutOfRangeException("NetworkReader: read of " + count + " bytes at " + position + " past the end (" + buffer.Length + ")");
            }
        }
    }
}
