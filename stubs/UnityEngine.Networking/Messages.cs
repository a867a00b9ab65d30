// Stand-in for UNet's messages (UnityEngine.Networking): MessageBase, NetworkMessage, NetworkMessageDelegate and the MsgType ids.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    /// <summary>
    /// A message. One that doesn't write itself sends its public fields in declaration order, as
    /// the library's code generator does: numbers, bools, strings, enums (as int), arrays (a count,
    /// then the items) and structs or [Serializable] objects (their public fields).
    /// </summary>
    public abstract class MessageBase
    {
        /// <summary>
        /// Unlike the library, whose base Serialize and Deserialize do nothing and whose weaver
        /// writes overrides at build time, this stub reads and writes the public fields by
        /// reflection at run time.
        /// </summary>
        public virtual void Serialize(NetworkWriter writer)
        {
            WriteFields(writer, this);
        }

        public virtual void Deserialize(NetworkReader reader)
        {
            ReadFields(reader, this);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(f => f.MetadataToken);
        }

        private static void WriteFields(NetworkWriter writer, object target)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                WriteValue(writer, field.FieldType, field.GetValue(target));
            }
        }

        private static void WriteValue(NetworkWriter writer, Type type, object value)
        {
            if (type.IsEnum)
            {
                writer.Write(Convert.ToInt32(value));
            }
            else if (type == typeof(bool)) writer.Write((bool)value);
            else if (type == typeof(byte)) writer.Write((byte)value);
            else if (type == typeof(short)) writer.Write((short)value);
            else if (type == typeof(ushort)) writer.Write((ushort)value);
            else if (type == typeof(int)) writer.Write((int)value);
            else if (type == typeof(uint)) writer.Write((uint)value);
            else if (type == typeof(ulong)) writer.Write((ulong)value);
            else if (type == typeof(float)) writer.Write((float)value);
            else if (type == typeof(string)) writer.Write((string)value);
            else if (type.IsArray)
            {
                var array = (Array)value;
                writer.Write(array?.Length ?? 0);
                for (int i = 0; i < (array?.Length ?? 0); i++)
                {
                    WriteValue(writer, type.GetElementType(), array.GetValue(i));
                }
            }
            else
            {
                writer.Write(value != null);
                if (value != null)
                {
                    WriteFields(writer, value);
                }
            }
        }

        private static void ReadFields(NetworkReader reader, object target)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                field.SetValue(target, ReadValue(reader, field.FieldType));
            }
        }

        private static object ReadValue(NetworkReader reader, Type type)
        {
            if (type.IsEnum) return Enum.ToObject(type, reader.ReadInt32());
            if (type == typeof(bool)) return reader.ReadBoolean();
            if (type == typeof(byte)) return reader.ReadByte();
            if (type == typeof(short)) return reader.ReadInt16();
            if (type == typeof(ushort)) return reader.ReadUInt16();
            if (type == typeof(int)) return reader.ReadInt32();
            if (type == typeof(uint)) return reader.ReadUInt32();
            if (type == typeof(ulong)) return reader.ReadUInt64();
            if (type == typeof(float)) return reader.ReadSingle();
            if (type == typeof(string)) return reader.ReadString();
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), reader.ReadInt32());
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(ReadValue(reader, type.GetElementType()), i);
                }

                return array;
            }

            Type inner = Nullable.GetUnderlyingType(type) ?? type;
            if (!reader.ReadBoolean())
            {
                return null;
            }

            object value = Activator.CreateInstance(inner);
            ReadFields(reader, value);
            return value;
        }
    }

    /// <summary>A received message, handed to the handler registered for its type.</summary>
    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg message = new TMsg();
            message.Deserialize(reader);
            return message;
        }
    }

    /// <summary>The message types of the library itself; the game's own types are numbers above these.</summary>
    public class MsgType
    {
        /// <summary>
        /// The library's MsgType has more ids than these, such as NotReady and RemovePlayer; only
        /// the ones listed here exist in this stub.
        /// </summary>
        public const short ObjectDestroy = 1;
        public const short Rpc = 2;
        public const short ObjectSpawn = 3;
        public const short Command = 5;
        public const short ObjectSpawnScene = 10;
        public const short UpdateVars = 8;
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Ready = 35;
        public const short AddPlayer = 37;
    }
}
