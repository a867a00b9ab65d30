/*
 * Network variable holding a short; Serialize writes the current value and Deserialize reads an
 * Int16 back.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableShort : SerializableVariable<short>
    {
        public SerializableShort(short startValue, bool necessarilySerialize = true,
            Action<short> onChangeValue = null)
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            // Going through CurrentValue means callbacks fire only when the received short
            // differs.
            CurrentValue = networkReader.ReadInt16();
        }
    }
}
