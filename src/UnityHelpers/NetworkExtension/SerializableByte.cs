/*
 * Network variable holding a byte; Serialize writes the current value and Deserialize reads one
 * byte back.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableByte : SerializableVariable<byte>
    {
        public SerializableByte(byte startValue, bool necessarilySerialize = true, Action<byte> onChangeValue = null)
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            // Going through CurrentValue means an unchanged received value fires no change
            // callbacks.
            CurrentValue = networkReader.ReadByte();
        }
    }
}
