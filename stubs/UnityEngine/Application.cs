// Stand-in for the Unity engine: Application, what the program knows of itself and the device it runs on.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static bool QuitRequested;

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        /// <summary>The platform that the build was made for, from its build settings: set by the start (by default this machine, a desktop Linux player).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        /// <summary>The build's version and bundle identifier, from its player settings: set by the start.</summary>
        public static string version { get; set; } = "0.0.0";

        public static string identifier { get; set; } = "";

        public static string productName { get; set; } = "";

        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "game-client", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(Path.GetTempPath(), "game-client", "cache"); }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>Every service here runs in this process, so the network counts as reachable.</summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(language, out SystemLanguage value) ? value : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Asks the frame loop to stop after this frame.</summary>
        public static void Quit()
        {
            if (!QuitRequested)
            {
                QuitRequested = true;
                EngineLoop.Broadcast("OnApplicationQuit");
                quitting?.Invoke();
            }
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
