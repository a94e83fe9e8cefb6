// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: the Android ad SDK bridge (org.roid.sharp.ILBridge) as an ad service's stand-in.
// It logs each call and answers 0/false; after setVideoCompleteCallback(object, method, id) and a video request
// it sends `method` to `object` on the next frame, as a watched video would.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        static string callbackObject, callbackMethod, callbackArg;

        /// <summary>
        /// The constructor arguments are ignored and no Java object is created, unlike Unity, which
        /// builds one with them; Dispose then has nothing to release.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Dispose() { }

        void Record(string method, object[] args)
        {
            string line = "[" + className + "] " + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")";
            Host.BridgeCalls.Add(line);
            Debug.Log(line);
            if (method == "setVideoCompleteCallback" && args != null && args.Length >= 2)
            {
                callbackObject = args[0]?.ToString(); callbackMethod = args[1]?.ToString(); callbackArg = args.Length > 2 ? args[2]?.ToString() : null;
            }
            else if (method.Contains("Video") && callbackObject != null)
            {
                string target = callbackObject, message = callbackMethod, arg = callbackArg;
                Host.NextFrame(() => GameObject.Find(target)?.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver));
            }
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(); }
        /// <summary>
        /// Field reads give the type's default and field writes are dropped, unlike Unity, which
        /// reads and writes the Java field.
        /// </summary>
        public T Get<T>(string fieldName) { return Answer<T>(); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(); }
        public void Set<T>(string fieldName, T val) { }
        public void SetStatic<T>(string fieldName, T val) { }

        T Answer<T>()
        {
            // A call typed to return an object gets a new wrapper with the same class name, unlike
            // Unity, which wraps the object Java returns.
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className);
            if (typeof(T) == typeof(string)) return default(T);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static partial class Host
    {
        public static readonly System.Collections.Generic.List<string> BridgeCalls = new System.Collections.Generic.List<string>();
        static readonly System.Collections.Generic.List<Action> nextFrame = new System.Collections.Generic.List<Action>();
        internal static void NextFrame(Action a) { nextFrame.Add(a); }
        static Host()
        {
            FrameStarted += () => { Action[] run = nextFrame.ToArray(); nextFrame.Clear(); foreach (Action a in run) a(); };
            Resetting += () => { nextFrame.Clear(); BridgeCalls.Clear(); };
            InitCommands();
            InitGui();
            InitPhysics();
            InitMedia();
        }
        // Each part of the stand-in attaches its hooks here (UI: InitGui, physics and cameras: InitPhysics, audio and the rest: InitMedia).
        static partial void InitGui();
        static partial void InitPhysics();
        static partial void InitMedia();
    }
}
