/*
 * Network variable holding a uint; Serialize writes the current value and Deserialize reads a
 * UInt32 back.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableUint : SerializableVariable<uint>
    {
        public SerializableUint(uint startValue, bool necessarilySerialize = true,
            Action<uint> onChangeValue = null)
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            // Assigning through CurrentValue runs change callbacks only when the received value
            // differs.
            CurrentValue = networkReader.ReadUInt32();
        }
    }
}
