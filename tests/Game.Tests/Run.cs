using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One run of the game from scene 0, through Player's scene table, in its own load context (the game's
    /// statics start fresh) and its own persistent-data folder. It is driven by the host's commands and
    /// read as a user reads it: the log, the screen, `find` and `prefs`.
    /// </summary>
    public sealed class Run
    {
        static readonly string[] Own = { "UnityEngine", "Plugins", "Assembly-CSharp", "Player" };
        readonly Type host;
        // Held for the run's life: a collectible context no longer referenced starts unloading, and the game's assemblies
        // still to be loaded would fail.
        readonly Context context;
        public readonly string DataPath;

        sealed class Context : AssemblyLoadContext
        {
            public Context() : base(true) { }
            protected override Assembly Load(AssemblyName name)
            {
                if (!Own.Contains(name.Name)) return null;
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
        }

        /// <summary>
        /// The config server's stand-in (stubs/server) on 127.0.0.1:8765, started once for the whole run with the
        /// README's command, from the checkout root, and stopped when the run ends.
        /// </summary>
        static Run()
        {
            var start = new ProcessStartInfo("python3", "-m http.server 8765 --bind 127.0.0.1 --directory stubs/server --cgi")
            {
                WorkingDirectory = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../..")),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            Process server = Process.Start(start);
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Kill();
            for (int i = 0; i < 50; i++)
            {
                try { new TcpClient("127.0.0.1", 8765).Dispose(); return; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
        }

        Run(string dataPath)
        {
            DataPath = dataPath;
            context = new Context();
            Assembly engine = context.LoadFromAssemblyName(new AssemblyName("UnityEngine"));
            Assembly player = context.LoadFromAssemblyName(new AssemblyName("Player"));
            host = engine.GetType("UnityEngine.Host");
            host.GetField("Output").SetValue(null, null);
            player.GetType("Player.Scenes").GetMethod("Register").Invoke(null, null);
            host.GetMethod("Start").Invoke(null, new object[] { dataPath });
        }

        /// <summary>Starts the game; with a data folder of an earlier run it starts again on that run's saved data.</summary>
        public static Run Start(string dataPath = null)
        {
            return new Run(dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        }

        public Run Do(params string[] commands)
        {
            foreach (string c in commands) host.GetMethod("Command").Invoke(null, new object[] { c });
            return this;
        }

        public List<string> Log { get { return (List<string>)host.GetField("Log").GetValue(null); } }
        public List<string> Bridge { get { return (List<string>)host.GetField("BridgeCalls").GetValue(null); } }
        public List<string> Urls { get { return (List<string>)host.GetField("OpenedUrls").GetValue(null); } }
        public List<string> Screen { get { return (List<string>)host.GetMethod("ScreenLines").Invoke(null, null); } }

        /// <summary>What `find NAME` prints, or null when there is no such object.</summary>
        public string Find(string name)
        {
            object go = host.GetMethod("Named").Invoke(null, new object[] { name });
            return go == null ? null : (string)host.GetMethod("Describe").Invoke(null, new[] { go });
        }

        /// <summary>What `prefs` prints, as key → value.</summary>
        public Dictionary<string, string> Prefs
        {
            get
            {
                var lines = new List<string>();
                var output = (Action<string>)lines.Add;
                host.GetField("Output").SetValue(null, output);
                Do("prefs");
                host.GetField("Output").SetValue(null, null);
                return lines.Where(l => l.StartsWith("pref ")).Select(l => l.Substring(5).Split(" = ", 2)).ToDictionary(p => p[0], p => p[1]);
            }
        }
    }
}
