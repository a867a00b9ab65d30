/*
 * Movement module of a given MovementModuleType: activation, a moving check, internal-state and
 * late-update processing, client-to-server sync, client adjustment and network deserialization.
 */
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    public interface IMovementModule
    {
        void Activate(bool activate);
        MovementModuleType ModuleType { get; }
        bool CheckObjectIsMoving();
        void ProcessInternalState();
        void ProcessLateUpdate();
        void SyncDataFromClientToServer();
        void AdjustMovementOnClient();
        void OnDeserialize(NetworkReader reader, bool isInitialState, byte networkMask);
    }
}
