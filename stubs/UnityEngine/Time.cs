// Stand-in for Unity's Time: frame-based clock, each frame 1/30 s (game time scaled by timeScale).
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        static double scaledClock, levelLoadTime;
        public static float time { get { return (float)scaledClock; } }
        public static float unscaledTime { get { return frameCount / 30f; } }
        /// <summary>
        /// Counted from frameCount at a fixed 30 frames per second, not from real elapsed time as
        /// in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return frameCount / 30f; } }
        public static float timeSinceLevelLoad { get { return (float)(scaledClock - levelLoadTime); } }
        public static float deltaTime { get { return InFixedStep ? fixedDeltaTime : Host.FrameTime * scale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get { return Host.FrameTime; } }
        public static float fixedDeltaTime { get; set; } = Host.FrameTime;
        public static float fixedUnscaledDeltaTime { get { return Host.FrameTime; } }
        public static float fixedTime { get { return time; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static int captureFramerate { get; set; }
        public static float timeScale
        {
            get { return scale; }
            // Unlike Unity, this setter also rescales fixedDeltaTime.
            set { if (value < 0f) { Debug.LogError("Time.timeScale is out of range."); return; } scale = value; fixedDeltaTime = Host.FrameTime * value; }
        }
        internal static bool InFixedStep;

        internal static void Reset() { scale = 1f; scaledClock = levelLoadTime = 0; frameCount = 0; fixedDeltaTime = Host.FrameTime; }
        internal static void Advance()
        {
            frameCount++;
            scaledClock += scale / 30.0;
        }
        internal static void LevelLoaded() { levelLoadTime = scaledClock; }
    }
}
