using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game from scene 0 through Player's scene table, with a fresh persistent-data folder.</summary>
    public static class Run
    {
        public static string Start()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Player.Scenes.Register();
            Host.Output = null;
            Host.Start(dir);
            return dir;
        }

        public static void Do(params string[] commands)
        {
            foreach (string c in commands) Host.Command(c);
        }
    }
}
