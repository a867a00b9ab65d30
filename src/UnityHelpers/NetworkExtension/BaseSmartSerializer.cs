/*
 * Non-component owner of a SmartSerializer, built in the constructor. Subclasses register
 * variables through AddNewVariable. OnDeserialize forwards to the serializer and raises
 * OnDeserializedValuesChange only when the serializer returns true.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension {
	public abstract class BaseSmartSerializer : ISmartSerializerOwner {
		private readonly INetworkBehaviour networkBehaviour;
		private SmartSerializer serializer;

		protected BaseSmartSerializer(INetworkBehaviour networkBehaviour) {
			this.networkBehaviour = networkBehaviour;
			// Passing `this` here runs before any subclass constructor body.
			serializer = new SmartSerializer(this);
		}

		public abstract void InitializeSerializableVariables();

		public void AddNewVariable(ISerializableVariable newVariable) {
			serializer.AddNewVariable(newVariable);
		}

		public virtual void OnDeserialize(NetworkReader networkReader, bool isInitialState) {
			if (serializer.OnDeserialize(networkReader, isInitialState)) {
				OnDeserializedValuesChange?.Invoke();
			}
		}

		public event Action OnDeserializedValuesChange;
	}
}
