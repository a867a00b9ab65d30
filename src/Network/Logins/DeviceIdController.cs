/*
 * Keeps the current device id and an account name in PlayerPrefs under two keys, saving to disk
 * right after each change. New ids come from DeviceHelper.GenerateGuidSmart, and callers store one
 * with SetCurrentDeviceId. An id that is stored but empty counts as absent, and the account name
 * is only returned while an id exists.
 */
using Core;
using UnityEngine;
using Debug = Core.Debug;

namespace Network.Logins
{
    public static class DeviceIdController
    {
        const string DEV_ID = "deviceId";
        const string DEV_ID_NAME = "devIdName";

        public static void SetCurrentDeviceId(string newId)
        {
            PlayerPrefs.SetString(DEV_ID, newId);
            PlayerPrefs.Save();
            Debug.LogPlayFab($"SetCurrentDeviceId: {newId}");
        }
        public static void SetAccountName(string accauntName)
        {
            PlayerPrefs.SetString(DEV_ID_NAME, accauntName);
            PlayerPrefs.Save();
        }
        public static void ClearCurrentDeviceId()
        {
            // Both keys are removed together, so a stale account name never outlives its id.
            PlayerPrefs.DeleteKey(DEV_ID);
            PlayerPrefs.DeleteKey(DEV_ID_NAME);
            PlayerPrefs.Save();
            Debug.LogPlayFab($"ClearCurrentDeviceId!");
        }

        public static string GenerateNewDeviceId()
        {
            return DeviceHelper.GenerateGuidSmart();
        }

        public static bool HasCurrentDeviceId()
        {
            return PlayerPrefs.HasKey(DEV_ID) && !string.IsNullOrEmpty(PlayerPrefs.GetString(DEV_ID));
        }

        public static string GetCurrentDeviceId()
        {
            if (HasCurrentDeviceId())
                return PlayerPrefs.GetString(DEV_ID);

            // Returns null instead of an empty string, so callers should check HasCurrentDeviceId
            // first.
            Debug.LogErrorPlayFab("GetCurrentDeviceId when he dont exist!");
            return null;
        }

        public static string GetCurrenAccountName()
        {
            // The name is gated on the id; a missing name key still gives "" through the default.
            if (HasCurrentDeviceId())
                return PlayerPrefs.GetString(DEV_ID_NAME, "");
            return "";
        }
    }
}
