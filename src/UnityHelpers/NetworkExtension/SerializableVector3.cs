/*
 * Vector3 network variable written and read uncompressed through NetworkWriter.Write and
 * ReadVector3. Deserialize assigns CurrentValue, so the sender must have used the same type for
 * the stream to stay aligned.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableVector3 : SerializableVariable<Vector3>
    {
        public SerializableVector3(Vector3 startValue, bool necessarilySerialize = true,
            Action<Vector3> onChangeValue = null) : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            CurrentValue = networkReader.ReadVector3();
        }
    }
}
