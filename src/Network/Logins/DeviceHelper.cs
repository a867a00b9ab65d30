/*
 * Produces a device identifier string and reads device memory through an Android Java plugin
 * object that is created on first use and cached in static fields. GenerateGuidSmart tries a fresh
 * GUID first, then falls back to the plugin's stored device id, and finally builds a string from
 * the PlayFab id (or "RPF-") plus two random floats. GetDeviceMemory and GetDeviceUniqueIdentifier
 * both call InitializeAndroidPlugin first, so neither needs separate setup.
 */
using Core;
using SolleTia.BackEnd;
using System;
using UnityEngine;
using Debug = Core.Debug;

namespace Network.Logins
{
    public static class DeviceHelper
    {
        /// <summary>
        /// Cached plugin instance; once it is non-null, InitializeAndroidPlugin returns at once and
        /// the query methods use it.
        /// </summary>
        static AndroidJavaObject deviceChecker;
        static AndroidJavaObject activityContext;

        public static string GenerateGuidSmart()
        {
            string guid = "";
            try
            {
                guid = Guid.NewGuid().ToString();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            // An empty result here means the GUID call threw, so the plugin's device id is tried
            // next.
            if (string.IsNullOrEmpty(guid))
                guid = GetDeviceUniqueIdentifier();
            if (string.IsNullOrEmpty(guid))
            {
                Debug.LogErrorPlayFab($"We has troubles when generate GUID!!!");
                // With no PlayFab id this gives something like "RPF-0.52" followed by a second
                // float; the Replace below then turns each dot into a dash.
                guid = (PlayFabCtrl.PlayFabId ?? "RPF-") + UnityEngine.Random.value.ToString("R") + UnityEngine.Random.value.ToString("R");
                guid = guid.Replace('.', '-');
            }
            Debug.LogPlayFab($"GenerateNewDeviceId: {guid}");
            return guid;
        }

        static void InitializeAndroidPlugin()
        {
            if (deviceChecker != null)
                return;
            activityContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass javaClass = new AndroidJavaClass("su.flex.deviceparametersunityplugin.DeviceParametersPlugin");
            if (javaClass != null)
            {
                deviceChecker = javaClass.CallStatic<AndroidJavaObject>("instance");
                // The plugin is handed the current Unity activity as its context before any query
                // is made on it.
                deviceChecker.Call("setContext", activityContext);
            }
        }

        public static long GetDeviceMemory()
        {
            InitializeAndroidPlugin();
            if (deviceChecker != null)
            {
                deviceChecker.Call("CheckDeviceParameters");
                // The plugin refreshes its fields first, then totalMemory is divided by 1024*1024;
                // for example, 4294967296 gives 4096.
                return deviceChecker.Get<long>("totalMemory") / (1024 * 1024);
            }
            // 0 means the plugin could not be reached, not that the device has no memory.
            return 0;
        }

        public static string GetDeviceUniqueIdentifier()
        {
            InitializeAndroidPlugin();
            if (deviceChecker != null)
            {
                // This call fills the plugin's deviceId field, which is read back below.
                deviceChecker.Call("GetPrefsDeviceUniqueId");
                deviceChecker.Get<string>("deviceId");
                return deviceChecker.Get<string>("deviceId");
            }
            return "";
        }
    }
}
