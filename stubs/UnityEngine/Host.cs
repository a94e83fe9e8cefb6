// Stand-in for the Unity player loop: the scene and prefab tables, object registry, lifecycle messages and frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class MonoBehaviour
    {
        internal bool awoken, started, enableSent;
    }

    public static partial class Host
    {
        internal const int DontDestroyScene = -1;
        public const float FrameTime = 1f / 30f;

        static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float time, Action action)> delayed = new List<(float, Action)>();
        static readonly List<(int index, bool additive, AsyncOperation op)> loadQueue = new List<(int, bool, AsyncOperation)>();
        static int deferDepth, assetDepth;
        static int? buildingScene;

        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-player");

        /// <summary>Hooks the other parts of the stand-in (physics, GUI, input) attach to.</summary>
        public static event Action FrameStarted, PhysicsStep, GuiBegin, GuiEnd, FrameEnded, Resetting;
        internal static Action<GameObject, PrimitiveType> OnCreatePrimitive;

        internal static int ActiveSceneIndex { get; set; }
        internal static bool Building { get { return assetDepth > 0; } }
        internal static string SceneName(int index) { return sceneNames.TryGetValue(index, out string n) ? n : ""; }
        internal static int SceneIndex(string name)
        {
            foreach (var p in sceneNames)
                if (p.Value == name || p.Value.EndsWith("/" + name) || System.IO.Path.GetFileNameWithoutExtension(p.Value) == name) return p.Key;
            return -1;
        }
        internal static int SceneCount { get { return sceneNames.Count; } }

        public static void AddScene(int index, string name, Action build) { sceneNames[index] = name; sceneBuilders[index] = build; }
        public static void AddPrefab(string path, Action<GameObject> build) { prefabBuilders[path] = build; }

        /// <summary>Clears every object, queue and the engine's state, and points PlayerPrefs at a folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            Resetting?.Invoke();
            foreach (GameObject go in objects.ToList()) go.destroyed = true;
            objects.Clear(); pendingAwake.Clear(); destroyQueue.Clear(); delayed.Clear(); loadQueue.Clear();
            prefabs.Clear(); Log.Clear(); OpenedUrls.Clear(); invokes.Clear(); Coroutines.Clear();
            deferDepth = assetDepth = 0; buildingScene = null; ActiveSceneIndex = 0; QuitRequested = false;
            Time.Reset();
            PersistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
        }

        /// <summary>Loads scene 0 as the player does at start.</summary>
        public static void Start(string persistentDataPath)
        {
            Reset(persistentDataPath);
            LoadSceneNow(0, false);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        static void Frame()
        {
            Time.Advance();
            FrameStarted?.Invoke();
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            // Fixed update runs exactly once per frame here. Unity runs FixedUpdate as many times
            // as the elapsed time needs at its fixed timestep, which can be zero or several times
            // in one frame.
            if (Time.timeScale > 0f)
            {
                Time.InFixedStep = true;
                Broadcast("FixedUpdate");
                PhysicsStep?.Invoke();
                Time.InFixedStep = false;
                Coroutines.Resume(Coroutines.Phase.Fixed);
            }
            Broadcast("Update");
            RunInvokes();
            Coroutines.Resume(Coroutines.Phase.Update);
            Broadcast("LateUpdate");
            GuiBegin?.Invoke();
            // OnGUI is sent once per frame here. Unity can call it several times a frame, once for
            // each GUI event such as layout, repaint and input.
            Broadcast("OnGUI");
            GuiEnd?.Invoke();
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            FlushDestroyed();
            ProcessLoads();
            FrameEnded?.Invoke();
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Messages.Call(mb, message);
        }
        /// <summary>Sends a message with an argument to every active behaviour (OnApplicationPause, OnApplicationQuit...).</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (mb.isActiveAndEnabled && !mb.destroyed) Messages.Send(mb, message, arg, arg != null);
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && !go.isAsset)
                    foreach (Component c in go.components.ToList())
                        if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
        }

        internal static void Register(GameObject go) { objects.Add(go); if (buildingScene != null) go.sceneIndex = buildingScene.Value; }
        internal static IEnumerable<GameObject> LiveGameObjects() { return objects.Where(g => !g.destroyed && !g.isAsset); }
        public static IEnumerable<GameObject> AllGameObjects() { return LiveGameObjects().ToList(); }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveGameObjects().ToList())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.Live(type)) yield return c;
            }
        }

        internal static void BeginDefer() { deferDepth++; }
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            List<MonoBehaviour> list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (MonoBehaviour mb in list) Awaken(mb);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            if (deferDepth > 0) pendingAwake.Add(mb);
            else Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake"); }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.enableSent = true; Messages.Call(mb, "OnEnable"); }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                if (t.gameObject.activeInHierarchy != active) continue;
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (active)
                    {
                        if (deferDepth > 0) pendingAwake.Add(mb); else Awaken(mb);
                    }
                    else
                    {
                        Coroutines.Stop(mb, co => true);
                        if (mb.enableSent) { mb.enableSent = false; Messages.Call(mb, "OnDisable"); }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (value) { if (deferDepth > 0) pendingAwake.Add(mb); else Awaken(mb); }
            else if (mb.enableSent) { mb.enableSent = false; Messages.Call(mb, "OnDisable"); }
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
        internal static void Delayed(float t, Action a) { delayed.Add((Time.time + t, a)); }

        static void FlushDestroyed()
        {
            for (int i = delayed.Count - 1; i >= 0; i--)
                if (delayed[i].time <= Time.time) { Action a = delayed[i].action; delayed.RemoveAt(i); a(); }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                }
                go.transform.SetParentRaw(null);
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, co => true);
                CancelInvoke(mb, null);
                if (mb.enableSent) { mb.enableSent = false; Messages.Call(mb, "OnDisable"); }
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // Scenes
        internal static AsyncOperation QueueLoad(int index, bool additive)
        {
            var op = new AsyncOperation();
            if (!sceneBuilders.ContainsKey(index))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                op.isDone = true;
                return null;
            }
            loadQueue.Add((index, additive, op));
            return op;
        }

        static void ProcessLoads()
        {
            while (loadQueue.Count > 0)
            {
                var l = loadQueue[0];
                loadQueue.RemoveAt(0);
                LoadSceneNow(l.index, l.additive);
                l.op.isDone = true;
                l.op.progress = 1f;
            }
        }

        static void LoadSceneNow(int index, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in LiveGameObjects().Where(g => g.transform.parent == null && g.sceneIndex != DontDestroyScene).ToList())
                    DestroyNow(go);
                ActiveSceneIndex = index;
                Time.LevelLoaded();
            }
            buildingScene = index;
            BeginDefer();
            try { sceneBuilders[index](); }
            finally { buildingScene = null; }
            EndDefer();
            SceneManagement.SceneManager.RaiseLoaded(index, additive);
        }

        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject go) && go) return go;
            if (!prefabBuilders.TryGetValue(path, out Action<GameObject> build)) return null;
            assetDepth++; BeginDefer();
            try
            {
                go = new GameObject(System.IO.Path.GetFileName(path));
                build(go);
            }
            finally { assetDepth--; deferDepth--; }
            pendingAwake.RemoveAll(mb => mb.gameObject.isAsset);
            prefabs[path] = go;
            return go;
        }

        // Inspector defaults: null strings become "", null arrays and lists empty, null [Serializable] classes new.
        internal static void InspectorDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var f in Cloner.InstanceFields(c.GetType(), typeof(MonoBehaviour)))
            {
                if (f.IsInitOnly || f.IsLiteral || f.GetValue(c) != null) continue;
                bool serialized = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
                if (!serialized) continue;
                Type t = f.FieldType;
                try
                {
                    if (t == typeof(string)) f.SetValue(c, "");
                    else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                    else if (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(t));
                }
                catch (Exception) { }
            }
        }

        // Invoke / InvokeRepeating
        class Inv { public MonoBehaviour mb; public string name; public float time, repeat; }
        static readonly List<Inv> invokes = new List<Inv>();
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat) { invokes.Add(new Inv { mb = mb, name = name, time = Time.time + time, repeat = repeat }); }
        internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.mb == (object)mb && (name == null || i.name == name)); }
        static void RunInvokes()
        {
            foreach (Inv inv in invokes.ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.mb.destroyed) { invokes.Remove(inv); continue; }
                if (inv.time > Time.time || !inv.mb.gameObject.activeInHierarchy) continue;
                if (inv.repeat > 0f) inv.time += inv.repeat; else invokes.Remove(inv);
                Messages.Call(inv.mb, inv.name);
            }
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }
    }
}
