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
            StorePrefabs();
            WorldPrefabs();
            AdPrefabs();
            SupportPrefabs();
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
            // The SDK bridge the start-up finds (kept across scenes); its company picks the About texts under raw/cchl.
            new GameObject("UnityCallSDK").AddComponent<UnityCallSDK>().companyName = "璀璨互联";
        }

        static void Menu()
        {
            MenuObjects();
            StoreMenus();
            GarageObjects();
            AdMenuObjects();
            SupportMenuObjects();
        }

        static void Game()
        {
            GameObjects();
            StoreGameObjects();
            WorldGameObjects();
            AdGameObjects();
            SupportGameObjects();
        }

        // Each part of the table is written in its own file (a part not written yet adds nothing).
        static partial void PluginManagerPrefabs();
        static partial void MenuObjects();
        static partial void MenuPrefabs();
        static partial void GameObjects();
        static partial void GamePrefabs();
        static partial void StoreMenus();
        static partial void StoreGameObjects();
        static partial void StorePrefabs();
        static partial void GarageObjects();
        static partial void WorldGameObjects();
        static partial void WorldPrefabs();
        static partial void AdMenuObjects();
        static partial void AdGameObjects();
        static partial void AdPrefabs();
        static partial void SupportMenuObjects();
        static partial void SupportGameObjects();
        static partial void SupportPrefabs();
    }
}
