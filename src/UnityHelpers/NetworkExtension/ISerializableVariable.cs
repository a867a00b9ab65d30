/*
 * Network variable that writes itself to a NetworkWriter and reads itself back from a
 * NetworkReader. It has a change callback and a flag for whether it must be serialized.
 */
using System;
using UnityEngine.Networking;

#pragma warning disable 649

namespace UnityHelpers.NetworkExtension
{
    public interface ISerializableVariable
    {
        bool NecessarilySerialize { get; set; }
        Action<ISerializableVariable> OnChange { get; set; }
        void Serialize(NetworkWriter writer);
        void Deserialize(NetworkReader networkReader);
    }
}
