/*
 * Network variable holding a bool; Serialize writes the current value and Deserialize reads one
 * bool back.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableBool : SerializableVariable<bool>
    {
        public SerializableBool(bool startValue, bool necessarilySerialize = true, Action<bool> onChangeValue = null)
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            // Assigning through CurrentValue runs the change callbacks only when the received
            // value differs.
            CurrentValue = networkReader.ReadBoolean();
        }
    }
}
