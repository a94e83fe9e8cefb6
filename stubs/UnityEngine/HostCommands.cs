// Stand-in for the device and its user: the host's commands (frames, taps, keys, clicks...) and the `screen`, `find`, `prefs` printouts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>What the IMGUI drew this frame and last frame ("label: X", "button: Y").</summary>
        internal static readonly List<string> GuiRecord = new List<string>();
        public static List<string> LastGui { get; private set; } = new List<string>();
        /// <summary>The label the host clicked, answered by GUI.Button during the next frame.</summary>
        internal static string PendingClick;
        /// <summary>Other parts of the stand-in: uGUI buttons answering a click by label, pointer events on objects, screen lines.</summary>
        internal static readonly List<Func<string, bool>> ClickHandlers = new List<Func<string, bool>>();
        internal static event Action<GameObject, Vector2> PointerDown, PointerUp, PointerClick;
        internal static event Action<GameObject, Vector2, Vector2> PointerDrag;
        public static readonly List<Func<IEnumerable<string>>> ScreenProviders = new List<Func<IEnumerable<string>>>();
        internal static string TypedText;

        static void InitCommands()
        {
            GuiBegin += () => GuiRecord.Clear();
            GuiEnd += () => { LastGui = GuiRecord.ToList(); PendingClick = null; };
            FrameEnded += Input.EndFrame;
            Resetting += () => { Input.touchList.Clear(); Input.held.Clear(); Input.axes.Clear(); GuiRecord.Clear(); LastGui = new List<string>(); PendingClick = null; };
        }

        public static GameObject Named(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go != null) return go;
            string last = name.Split('/').Last();
            // Unlike GameObject.Find, which returns only active objects, this falls back to
            // matching the last path segment by name and will return an inactive object if no
            // active one has that name.
            return LiveGameObjects().FirstOrDefault(g => g.name == last && g.activeInHierarchy) ?? LiveGameObjects().FirstOrDefault(g => g.name == last);
        }

        /// <summary>
        /// The world x and y of the transform are taken as the screen position, with no camera
        /// projection as Unity would do.
        /// </summary>
        static Vector2 ScreenOf(GameObject go) { Vector3 p = go.transform.position; return new Vector2(p.x, p.y); }

        static void SetTouch(TouchPhase phase, Vector2 pos, Vector2 delta)
        {
            var t = new Touch { fingerId = 0, position = pos, rawPosition = pos, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = FrameTime };
            Input.touchList.RemoveAll(x => x.fingerId == 0);
            Input.touchList.Add(t);
            Input.mouse = new Vector3(pos.x, pos.y, 0f);
            if (phase == TouchPhase.Began) { Input.mouseDown = true; Input.mouseHeld = true; }
            if (phase == TouchPhase.Ended) { Input.mouseUp = true; Input.mouseHeld = false; }
        }

        static void Down(GameObject go, Vector2 pos)
        {
            SetTouch(TouchPhase.Began, pos, Vector2.zero);
            PointerDown?.Invoke(go, pos);
            // OnMouseDown and the later OnMouseUp messages go straight to the named object; Unity
            // sends them only after a raycast from the pointer hits that object's collider.
            go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }
        static void Up(GameObject go, Vector2 pos, bool click)
        {
            SetTouch(TouchPhase.Ended, pos, Vector2.zero);
            PointerUp?.Invoke(go, pos);
            go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            if (click)
            {
                go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                PointerClick?.Invoke(go, pos);
            }
        }

        static GameObject pressed;

        /// <summary>Runs one command line of DESIGN.md's table; returns false on `quit`.</summary>
        public static bool Command(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0) { Step(); return true; }
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            GameObject target;
            switch (cmd)
            {
                case "frames": Step(int.Parse(arg)); break;
                case "tap":
                    if ((target = Need(arg)) == null) break;
                    Down(target, ScreenOf(target)); Step();
                    Up(target, ScreenOf(target), true); Step();
                    break;
                case "press":
                    if ((target = Need(arg)) == null) break;
                    pressed = target; Down(target, ScreenOf(target)); Step();
                    break;
                case "release":
                    target = string.IsNullOrEmpty(arg) ? pressed : Need(arg);
                    if (target == null) break;
                    Up(target, ScreenOf(target), target == pressed); pressed = null; Step();
                    break;
                case "drag":
                    {
                        string[] p = arg.Split(' ');
                        if (p.Length < 3 || (target = Need(p[0])) == null) break;
                        Vector2 start = ScreenOf(target), d = new Vector2(F(p[1]), F(p[2]));
                        Down(target, start); Step();
                        const int steps = 5;
                        for (int i = 1; i <= steps; i++)
                        {
                            Vector2 pos = start + d * (i / (float)steps);
                            SetTouch(TouchPhase.Moved, pos, d / steps);
                            PointerDrag?.Invoke(target, pos, d / steps);
                            Step();
                        }
                        Up(target, start + d, false); Step();
                        break;
                    }
                case "click":
                    if (!ClickHandlers.Any(h => h(arg))) PendingClick = arg;
                    Step();
                    break;
                case "key": KeyDown(arg); Step(); KeyUp(arg); Step(); break;
                case "hold": KeyDown(arg); Step(); break;
                case "let": KeyUp(arg); Step(); break;
                case "axis":
                    {
                        string[] p = arg.Split(' ');
                        Input.axes[p[0]] = F(p[1]); Step();
                        break;
                    }
                case "tilt":
                    {
                        string[] p = arg.Split(' ');
                        Input.acceleration = new Vector3(F(p[0]), F(p[1]), F(p[2])); Step();
                        break;
                    }
                case "type": TypedText = arg; Input.inputString = arg; Step(); TypedText = null; break;
                case "pause": SendToAll("OnApplicationPause", true); SendToAll("OnApplicationFocus", false); Step(); break;
                case "resume": SendToAll("OnApplicationPause", false); SendToAll("OnApplicationFocus", true); Step(); break;
                case "screen": PrintScreen(); break;
                case "find": PrintObject(arg); break;
                case "prefs": foreach (var p in PlayerPrefs.All()) Output?.Invoke("pref " + p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture)); break;
                case "quit": Quit(); return false;
                default: Output?.Invoke("unknown command: " + cmd); break;
            }
            return !QuitRequested;
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        static GameObject Need(string name)
        {
            GameObject go = Named(name);
            if (go == null) Output?.Invoke("no object named " + name);
            return go;
        }
        static void KeyDown(string key) { string k = Key(key); Input.held.Add(k); Input.down.Add(k); }
        static void KeyUp(string key) { string k = Key(key); Input.held.Remove(k); Input.up.Add(k); Input.axes.Remove(k); }
        static string Key(string name) { return Enum.TryParse(name, true, out KeyCode k) ? k.ToString() : name; }

        public static List<string> ScreenLines()
        {
            var lines = new List<string>(LastGui);
            foreach (var provider in ScreenProviders) lines.AddRange(provider());
            return lines;
        }
        static void PrintScreen()
        {
            Output?.Invoke("--- screen (frame " + Time.frameCount + ") ---");
            foreach (string l in ScreenLines()) Output?.Invoke(l);
            Output?.Invoke("---");
        }

        public static string Describe(GameObject go)
        {
            Vector3 p = go.transform.position;
            return go.name + ": active " + go.activeInHierarchy + (go.activeSelf ? "" : " (self off)") + ", position " + p
                + ", rotation " + go.transform.eulerAngles + ", components [" + string.Join(", ", go.components.Where(c => !c.destroyed).Select(c => c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""))) + "]"
                + (go.transform.parent != null ? ", parent " + go.transform.parent.name : "");
        }
        static void PrintObject(string name)
        {
            GameObject go = Named(name);
            Output?.Invoke(go == null ? "no object named " + name : Describe(go));
        }
    }
}
