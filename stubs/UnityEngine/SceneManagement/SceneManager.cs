// Stand-in for Unity's SceneManager: scenes come from the host's scene table (build index and name -> builder).
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int index;
        internal Scene(int index) { this.index = index; }
        public int buildIndex { get { return index; } }
        public string name { get { return System.IO.Path.GetFileNameWithoutExtension(Host.SceneName(index)); } }
        public string path { get { return Host.SceneName(index); } }
        public bool isLoaded { get { int i = index; return i == Host.ActiveSceneIndex || Host.AllGameObjects().Any(g => g.sceneIndex == i); } }
        public bool IsValid() { return index >= 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int i = index;
            return Host.AllGameObjects().Where(g => g.transform.parent == null && g.sceneIndex == i).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.index == b.index; }
        public static bool operator !=(Scene a, Scene b) { return a.index != b.index; }
        public override bool Equals(object o) { return o is Scene s && s.index == index; }
        public override int GetHashCode() { return index; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        /// <summary>
        /// Always 1, even after additive loads, whereas Unity counts every loaded scene.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return Host.SceneCount; } }

        public static Scene GetActiveScene() { return new Scene(Host.ActiveSceneIndex); }
        /// <summary>
        /// The index is ignored and the active scene is always returned, unlike Unity, which
        /// returns the scene at that position in its list of loaded scenes.
        /// </summary>
        public static Scene GetSceneAt(int index) { return GetActiveScene(); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene(buildIndex); }
        public static Scene GetSceneByName(string name) { return new Scene(Host.SceneIndex(name)); }
        /// <summary>
        /// Sets the active index without checking that the scene is loaded and always returns true,
        /// whereas Unity returns false for a scene that isn't loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { Host.ActiveSceneIndex = scene.buildIndex; return true; }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Host.QueueLoad(sceneBuildIndex, mode == LoadSceneMode.Additive); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Host.QueueLoad(sceneBuildIndex, mode == LoadSceneMode.Additive); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int index = Host.SceneIndex(sceneName);
            if (index < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return null; }
            return Host.QueueLoad(index, mode == LoadSceneMode.Additive);
        }
        /// <summary>
        /// Destroys the scene's root objects at once and returns an already finished operation,
        /// unlike Unity, which unloads the scene over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { Unload(sceneBuildIndex); return new AsyncOperation { isDone = true, progress = 1f }; }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(Host.SceneIndex(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.buildIndex); }
        public static bool UnloadScene(int sceneBuildIndex) { Unload(sceneBuildIndex); return true; }
        public static bool UnloadScene(string sceneName) { Unload(Host.SceneIndex(sceneName)); return true; }

        static void Unload(int index)
        {
            foreach (GameObject go in new Scene(index).GetRootGameObjects()) Host.DestroyNow(go);
            sceneUnloaded?.Invoke(new Scene(index));
        }

        internal static void RaiseLoaded(int index, bool additive)
        {
            if (!additive) activeSceneChanged?.Invoke(GetActiveScene(), new Scene(index));
            sceneLoaded?.Invoke(new Scene(index), additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }
    }
}
