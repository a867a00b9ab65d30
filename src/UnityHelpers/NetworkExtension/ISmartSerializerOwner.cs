/*
 * Network behaviour that deserializes data and holds serializable variables, with hooks to
 * initialize them and register new ones.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public interface ISmartSerializerOwner : ISerializer, INetworkBehaviour
    {
        void InitializeSerializableVariables();
        void AddNewVariable(ISerializableVariable newVariable);
    }
}
