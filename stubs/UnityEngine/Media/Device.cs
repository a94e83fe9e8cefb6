// Stand-in for the device: Screen (a 1280x720 landscape desktop window, size set by the host), SystemInfo (a desktop PC's answers) and Social (a sign-in service nobody is signed in to).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static ScreenOrientation orientationField = ScreenOrientation.LandscapeLeft;
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
        public static float dpi { get { return Host.ScreenDpi; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = -2;
        /// <summary>
        /// The refresh rate is fixed at 60 Hz here, where Unity reports the rate of the display in
        /// use.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = Host.ScreenWidth, height = Host.ScreenHeight, refreshRate = 60 }; } }
        // AutoRotation reads back as the way the window stands.
        public static ScreenOrientation orientation
        {
            get { return orientationField != ScreenOrientation.AutoRotation ? orientationField : Host.ScreenWidth >= Host.ScreenHeight ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
            set { orientationField = value; }
        }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 0); }
        /// <summary>
        /// The preferred refresh rate is ignored, and the new size takes effect at once, while
        /// Unity applies a resolution change only when the current frame is finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Host.ScreenWidth = width;
            Host.ScreenHeight = height;
            fullScreen = fullscreen;
        }
        internal static void Reset()
        {
            orientationField = ScreenOrientation.LandscapeLeft;
            autorotateToLandscapeLeft = autorotateToLandscapeRight = autorotateToPortrait = autorotateToPortraitUpsideDown = true;
            fullScreen = false;
            sleepTimeout = -2;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Every value in this class is a constant, unlike Unity, which reads each one from the
        /// machine the game runs on.
        /// </summary>
        public static int systemMemorySize { get { return 8192; } }
        public static int graphicsMemorySize { get { return 2048; } }
        public static string operatingSystem { get { return "Windows 10  (10.0.0) 64bit"; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return "PC"; } }
        public static string deviceUniqueIdentifier { get { return "5f1c8e3a9b7d4e2f8a6c0b1d3e5f7a9c2b4d6e8f"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string graphicsDeviceName { get { return "NVIDIA GeForce GTX 1060"; } }
        public static string graphicsDeviceVersion { get { return "Direct3D 11.0 [level 11.0]"; } }
        public static int processorCount { get { return 4; } }
        public static int processorFrequency { get { return 3000; } }
        public static string processorType { get { return "Intel(R) Core(TM) i5 CPU"; } }
    }

    public static class Social
    {
        static readonly ILocalUser user = new LocalUser();
        public static ILocalUser localUser { get { return user; } }
    }

    public static partial class Host
    {
        /// <summary>The window's size in pixels (Screen.width/height) and density (Screen.dpi).</summary>
        public static int ScreenWidth { get; set; } = 1280;
        public static int ScreenHeight { get; set; } = 720;
        public static float ScreenDpi { get; set; } = 96f;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }

    // Nobody signs in here: Authenticate answers false on the next frame.
    sealed class LocalUser : ILocalUser
    {
        public string userName { get { return "Uninitialized"; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }
        public void Authenticate(Action<bool> callback) { if (callback != null) Host.NextFrame(() => callback(false)); }
        public void Authenticate(Action<bool, string> callback) { if (callback != null) Host.NextFrame(() => callback(false, "Authentication is not available")); }
    }
}
