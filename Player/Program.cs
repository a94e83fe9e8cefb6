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
}
