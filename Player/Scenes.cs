using UnityEngine;

namespace Player
{
    /// <summary>The scene table: for each scene the code loads, the objects the code expects there.</summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            Host.AddScene(0, "init", Init);
            Host.AddScene(1, "[Scenes]/loading", Loading);
            Host.AddScene(2, "menu", Menu);
            Host.AddScene(3, "game", Game);
            PluginManagerPrefabs();
            MenuPrefabs();
            GamePrefabs();
        }

        static void Init()
        {
            var jiankang = new GameObject("jiankang");
            var loading = new GameObject("_loading");
            var init = new GameObject("InitManager").AddComponent<InitManager>();
            init.jiankang = jiankang;
            init._loading = loading;
        }

        static void Loading()
        {
            new GameObject("LoadSceneAfterInit").AddComponent<LoadSceneAfterInit>();
        }
    }
}
