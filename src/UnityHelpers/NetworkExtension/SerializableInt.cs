/*
 * Network variable holding an int; Serialize writes the current value and Deserialize reads an
 * Int32 back.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableInt : SerializableVariable<int>
    {
        public SerializableInt(int startValue, bool necessarilySerialize = true, Action<int> onChangeValue = null)
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            // Assigning through CurrentValue runs change callbacks only for a differing value.
            CurrentValue = networkReader.ReadInt32();
        }
    }
}
