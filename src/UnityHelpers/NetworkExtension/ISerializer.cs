/*
 * Receives data from a NetworkReader, along with a flag telling whether it is the initial state.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public interface ISerializer
    {
        void OnDeserialize(NetworkReader networkReader, bool isInitialState);
    }
}
