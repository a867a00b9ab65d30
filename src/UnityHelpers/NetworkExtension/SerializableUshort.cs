/*
 * Network variable holding a ushort; Serialize writes the current value and Deserialize reads a
 * UInt16 back.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableUshort : SerializableVariable<ushort>
    {
        public SerializableUshort(ushort startValue, bool necessarilySerialize = true,
            Action<ushort> onChangeValue = null)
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
            CurrentValue = networkReader.ReadUInt16();
        }
    }
}
