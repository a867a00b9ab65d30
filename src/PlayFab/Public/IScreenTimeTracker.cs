/*
 * Tracker contract: lifecycle and focus callbacks, a session start taking entity and user ids, and
 * Send.
 */
namespace PlayFab.Public
{
    public interface IScreenTimeTracker
    {
        void OnEnable();

        void OnDisable();

        void OnDestroy();

        void OnApplicationQuit();

        void OnApplicationFocus(bool isFocused);

        void ClientSessionStart(string entityId, string entityType, string playFabUserId);

        void Send();
    }
}
