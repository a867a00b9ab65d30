// Stand-in for UNet's NetworkWriter (UnityEngine.Networking): writes values as little-endian bytes into a growing buffer.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class NetworkWriter
    {
        private byte[] buffer = new byte[64];
        private int position;

        /// <summary>The number of bytes written so far.</summary>
        public int Position
        {
            get { return position; }
        }

        public void Write(byte value)
        {
            Reserve(1);
            buffer[position++] = value;
        }

        public void Write(bool value)
        {
            Write(value ? (byte)1 : (byte)0);
        }

        public void Write(short value)
        {
            Write((ushort)value);
        }

        public void Write(ushort value)
        {
            Reserve(2);
            buffer[position++] = (byte)value;
            buffer[position++] = (byte)(value >> 8);
        }

        public void Write(int value)
        {
            Write((uint)value);
        }

        public void Write(uint value)
        {
            Reserve(4);
            for (int i = 0; i < 4; i++)
            {
                buffer[position++] = (byte)(value >> (8 * i));
            }
        }

        public void Write(ulong value)
        {
            Reserve(8);
            for (int i = 0; i < 8; i++)
            {
                buffer[position++] = (byte)(value >> (8 * i));
            }
        }

        public void Write(float value)
        {
            Write((uint)BitConverter.SingleToInt32Bits(value));
        }

        /// <summary>The UTF-8 byte count as a packed integer, then the bytes; null goes as the empty string.</summary>
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WritePackedUInt32((uint)bytes.Length);
            WriteRaw(bytes, 0, bytes.Length);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        public void Write(NetworkHash128 value)
        {
            Write(value.low);
            Write(value.high);
        }

        public void Write(MessageBase message)
        {
            message.Serialize(this);
        }

        /// <summary>Seven bits a byte, low bits first; the high bit says that another byte follows (1 to 5 bytes).</summary>
        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                Write((byte)(value | 0x80));
                value >>= 7;
            }
            Write((byte)value);
        }

        /// <summary>The count as a packed integer, then the bytes; null goes as an empty array.</summary>
        public void WriteBytesFull(byte[] bytes)
        {
            int count = bytes == null ? 0 : bytes.Length;
            WritePackedUInt32((uint)count);
            WriteRaw(bytes, 0, count);
        }

        /// <summary>Starts a message: a two-byte length, filled in by FinishMessage, then the message type.</summary>
        public void StartMessage(short msgType)
        {
            position = 0;
            Write((short)0);
            Write(msgType);
        }

        /// <summary>Writes the length of what follows the four-byte header into its first two bytes.</summary>
        public void FinishMessage()
        {
            int length = position - 4;
            buffer[0] = (byte)length;
            buffer[1] = (byte)(length >> 8);
        }

        /// <summary>A copy of the bytes written.</summary>
        public byte[] ToArray()
        {
            byte[] result = new byte[position];
            Array.Copy(buffer, result, position);
            return result;
        }

        /// <summary>The bytes written (a copy of exactly that length).</summary>
        public byte[] AsArray()
        {
            return ToArray();
        }

        private void WriteRaw(byte[] bytes, int offset, int count)
        {
            Reserve(count);
            Array.Copy(bytes, offset, buffer, position, count);
            position += count;
        }

        private void Reserve(int count)
        {
            if (position + count <= buffer.Length)
            {
                return;
            }
            int size = buffer.Length * 2;
            while (size < position + count)
            {
                size *= 2;
            }
            Array.Resize(ref buffer, size);
        }
    }
}
