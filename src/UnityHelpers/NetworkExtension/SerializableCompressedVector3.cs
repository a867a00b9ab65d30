/*
 * Vector3 network variable sent in compressed form. Serialize converts CurrentValue to a
 * CompressedVecotr3 and writes it. Deserialize builds one from the reader and converts it back
 * into CurrentValue. Sender and receiver must both use this type so the bytes read match the bytes
 * written.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public class SerializableCompressedVector3 : SerializableVariable<Vector3>
    {
        public SerializableCompressedVector3(Vector3 startValue, bool necessarilySerialize = true,
            Action<Vector3> onChangeValue = null) : base(startValue, necessarilySerialize, onChangeValue)
        {
        }


        public override void Serialize(NetworkWriter writer)
        {
            (CurrentValue.ToVecotr3Compressed()).Serialize(writer);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            CurrentValue = new NetworkCompressionExtensions.CompressedVecotr3(networkReader).ToVector3();
        }
    }
}
