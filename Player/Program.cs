using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>The host's part: the scenes and prefabs the code loads, then frames driven by commands on standard input.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ParkingPlayer");
            Scenes.Register();
            Host.Start(data);
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!Host.Command(line)) break;
            Host.Command("quit");
            return 0;
        }
    }

    /// <summary>The scene table: for each scene the code loads, the objects the code expects there.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            Host.AddScene(0, "init", Init);
            Host.AddScene(1, "[Scenes]/loading", Loading);
            Host.AddScene(2, "menu", Menu);
            Host.AddScene(3, "game", Game);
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

        static void Menu()
        {
        }

        static void Game()
        {
        }
    }
}
