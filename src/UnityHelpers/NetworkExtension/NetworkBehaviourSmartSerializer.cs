/*
 * NetworkBehaviour variant of the smart serializer owner. The serializer is created only on the
 * first initial-state OnDeserialize, so AddNewVariable needs that call to have happened first.
 */
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension {
	public abstract class NetworkBehaviourSmartSerializer : NetworkBehaviour, ISmartSerializerOwner {
		private SmartSerializer serializer;

		public abstract void InitializeSerializableVariables();

		public void AddNewVariable(ISerializableVariable newVariable) {
			serializer.AddNewVariable(newVariable);
		}

		public override void OnDeserialize(NetworkReader networkReader, bool isInitialState) {
			if (isInitialState) {
				CreateSerializer();
			}
			if (serializer.OnDeserialize(networkReader, isInitialState)) {
				// Subclasses override this hook to react to changed values.
				OnDeserializedValuesChange();
			}
		}

		protected virtual void OnDeserializedValuesChange() {
		}

		private void CreateSerializer() {
			// Later initial states reuse the same serializer and its registered variables.
			if (serializer == null) {
				serializer = new SmartSerializer(this);
			}
		}
	}
}
