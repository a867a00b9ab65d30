/*
 * Reads updates for an ordered list of serializable variables, where a variable's position in the
 * list is its bit in a change mask.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public sealed class SmartSerializer
    {
        private ISmartSerializerOwner owner;

        public SmartSerializer(ISmartSerializerOwner owner)
        {
            this.owner = owner;
        }

        private readonly List<ISerializableVariable> variables = new List<ISerializableVariable>();

        public void AddNewVariable(ISerializableVariable newVariable)
        {
            variables.Add(newVariable);
        }

        private ulong ReadMask(NetworkReader networkReader)
        {
            ulong mask = 0;

            int variablesCount = variables.Count;
            // Mask width follows the variable count: up to 8 reads a byte, up to 16 a ushort, up
            // to 32 a uint, otherwise a ulong; e.g. 10 variables read a 2-byte mask.
            if (variablesCount <= 8)
            {
                mask = networkReader.ReadByte();
            }
            else if (variablesCount <= 16)
            {
                mask = networkReader.ReadUInt16();
            }
            else if (variablesCount <= 32)
            {
                mask = networkReader.ReadUInt32();
            }
            else
            {
                mask = networkReader.ReadUInt64();
            }

            return mask;
        }

        public bool OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            // On a first state with nothing registered, the owner is asked to register its
            // variables; if there are still none, nothing is read and false is returned.
            if (isInitialState && variables.Count <= 0)
            {
                owner.InitializeSerializableVariables();
            }

            if (variables.Count <= 0)
            {
                return false;
            }

            ulong changedVariables = 0;
            if (!isInitialState)
            {
                changedVariables = ReadMask(networkReader);
            }

            for (int i = 0; i < variables.Count; i++)
            {
                // An initial state has no mask and reads every variable in order; otherwise only
                // variables whose bit is set are read, e.g. mask 0b101 reads variables 0 and 2.
                if (isInitialState || (changedVariables & (1UL << i)) != 0)
                {
                    variables[i].Deserialize(networkReader);
                }
            }

            return isInitialState || changedVariables != 0;
        }
    }
}
