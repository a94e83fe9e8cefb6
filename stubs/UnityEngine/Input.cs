// Stand-in for Unity's Input: touches, mouse, keys, buttons, axes and acceleration, all set by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static readonly HashSet<string> up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static Vector3 mouse;

        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent { get { return true; } }
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static Vector3 acceleration { get; internal set; } = new Vector3(0f, 0f, -1f);
        /// <summary>
        /// The value is always LandscapeLeft, whatever the host sets, while Unity reports the
        /// orientation from the device's sensors.
        /// </summary>
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
        public static bool anyKey { get { return held.Count > 0 || mouseHeld; } }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown; } }
        public static string inputString { get; internal set; } = "";
        public static bool compensateSensors { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();

        /// <summary>
        /// Only button 0 is ever pressed, so buttons 1 and 2 are always false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }
        public static bool GetKey(string name) { return held.Contains(KeyName(name)); }
        public static bool GetKeyDown(string name) { return down.Contains(KeyName(name)); }
        public static bool GetKeyUp(string name) { return up.Contains(KeyName(name)); }
        static string KeyName(string name) { return Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k.ToString() : name; }

        /// <summary>
        /// Unity maps a button name through the Input Manager and throws for a name that is not set
        /// up; here any name the host holds counts as pressed.
        /// </summary>
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }

        /// <summary>
        /// The raw value is returned without the sensitivity and gravity smoothing that Unity
        /// applies to keyboard axes in GetAxis.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            if (axes.TryGetValue(axisName, out float v)) return v;
            if (held.Contains(axisName)) return 1f;
            switch (axisName)
            {
                case "Horizontal": return (held.Contains("RightArrow") || held.Contains("D") ? 1f : 0f) - (held.Contains("LeftArrow") || held.Contains("A") ? 1f : 0f);
                case "Vertical": return (held.Contains("UpArrow") || held.Contains("W") ? 1f : 0f) - (held.Contains("DownArrow") || held.Contains("S") ? 1f : 0f);
            }
            return 0f;
        }
        public static string[] GetJoystickNames() { return axes.Count > 0 ? new[] { "Host gamepad" } : new string[0]; }
        public static void ResetInputAxes() { axes.Clear(); held.Clear(); }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); mouseDown = mouseUp = false; inputString = "";
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { touchList.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
        }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get { return Input.acceleration; } }
        public Vector3 userAcceleration { get { return Vector3.zero; } }
        /// <summary>
        /// The attitude is always the identity rotation and userAcceleration is always zero.
        /// </summary>
        public Quaternion attitude { get { return Quaternion.identity; } }
    }
}
