/*
 * Writes and reads SimpleMovableTask values and their Point endpoints for UNet messages, and each
 * reader mirrors its writer field for field. A task's write nests two point writes, each with its
 * own presence flag, so the stream holds the task flag, the from-point block, the to-point block,
 * the gravity flag, the time and then the speed. Any change to the order or the types on one side
 * must be made on the other as well, or every later read misaligns.
 */
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace WeaponSystem.Helpers
{
    /// <summary>
    /// Readers and writers for the data types that the game's RPCs send (what the networking
    /// weaver generates): each object is written field by field, after a flag that tells whether
    /// it is there at all.
    /// </summary>
    public static class GeneratedNetworkCode
    {
        public static void _WriteSimpleMovableTask_None(NetworkWriter writer, SimpleMovableTask value)
        {
            // The leading bool lets a null task come back as null, because the reader checks it
            // before reading anything else.
            writer.Write(value != null);
            if (value == null)
            {
                return;
            }

            _WritePoint_SimpleMovableTask(writer, value.FromPoint);
            _WritePoint_SimpleMovableTask(writer, value.ToPoint);
            writer.Write(value.GravityMode);
            writer.Write(value.Time);
            writer.Write(value.Speed);
        }

        public static SimpleMovableTask _ReadSimpleMovableTask_None(NetworkReader reader)
        {
            if (!reader.ReadBoolean())
            {
                return null;
            }

            // Object initializer members are evaluated in source order, so these reads take the
            // fields in the order the writer put them.
            return new SimpleMovableTask
            {
                FromPoint = _ReadPoint_SimpleMovableTask(reader),
                ToPoint = _ReadPoint_SimpleMovableTask(reader),
                GravityMode = reader.ReadBoolean(),
                Time = reader.ReadSingle(),
                Speed = reader.ReadSingle()
            };
        }

        public static void _WritePoint_SimpleMovableTask(NetworkWriter writer, SimpleMovableTask.Point value)
        {
            // A null point writes only its false flag, so a task whose endpoint is missing still
            // reads back in step.
            writer.Write(value != null);
            if (value == null)
            {
                return;
            }

            writer.Write(value.targetId);
            // The enum is sent as an int and cast back on read, so its numeric values must agree
            // on both ends.
            writer.Write((int)value.follow);
            writer.Write(value.position);
        }

        public static SimpleMovableTask.Point _ReadPoint_SimpleMovableTask(NetworkReader reader)
        {
            if (!reader.ReadBoolean())
            {
                return null;
            }

            return new SimpleMovableTask.Point
            {
                targetId = reader.ReadUInt32(),
                follow = (SimpleMovableTask.Point.FollowType)reader.ReadInt32(),
                position = reader.ReadVector3()
            };
        }
    }
}
