/*
 * Network variable holding a float; Serialize writes the current value and Deserialize reads one
 * single back.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableFloat : SerializableVariable<float>
    {
        public SerializableFloat(float startValue, bool necessarilySerialize = true, Action<float> onChangeValue = null)
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            // Floats compare with Equals, so only an exactly equal received value skips the
            // callbacks.
            CurrentValue = networkReader.ReadSingle();
        }
    }
}
