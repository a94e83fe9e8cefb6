// Stand-in for Unity's Application: a desktop player; OpenURL is logged and remembered, Quit ends the run.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, TizenPlayer = 23, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }

        /// <summary>
        /// Platform, editor, focus and language are fixed values here, unlike Unity, which reports
        /// the device and state it runs in.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static string temporaryCachePath { get { return System.IO.Path.Combine(Host.PersistentDataPath, "cache"); } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return System.IO.Path.Combine(dataPath, "StreamingAssets"); } }
        public static string identifier { get { return Host.BundleIdentifier; } }
        public static string bundleIdentifier { get { return Host.BundleIdentifier; } }
        public static string version { get { return Host.Version; } }
        public static string productName { get { return Host.ProductName; } }
        public static string companyName { get { return Host.CompanyName; } }
        public static string unityVersion { get { return "2018.4.0f1"; } }
        /// <summary>
        /// Settable here, unlike Unity, where reachability is read-only and follows the device's
        /// network.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool genuine { get { return true; } }
        public static bool genuineCheckAvailable { get { return false; } }

        public static void OpenURL(string url)
        {
            Host.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }
        public static void Quit() { Host.Quit(); }
        /// <summary>
        /// The exit code is ignored, unlike Unity, which hands it to the process on exit.
        /// </summary>
        public static void Quit(int exitCode) { Host.Quit(); }
    }

    public static partial class Host
    {
        public static string BundleIdentifier = "com.example.parking";
        public static string Version = "1.0";
        public static string ProductName = "Parking";
        public static string CompanyName = "";
    }
}
