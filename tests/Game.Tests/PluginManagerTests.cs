using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The plugin manager from the program's start, against the config server's stand-in
    /// (stubs/server on 127.0.0.1:8765, started by Run).
    /// </summary>
    public class PluginManagerTests
    {
        const string Server = "http://127.0.0.1:8765/";

        // The config is downloaded and cached, its campaign read, providers made by class name, the ready event heard.
        [Fact]
        public void StartUp_DownloadsAndCachesConfig_CreatesProvidersByClassName_AndIsReady()
        {
            Run run = Run.Start().Do("frames 30");
            string cached = Path.Combine(run.DataPath, "PMXmls", "127.0.0.1:8765", "config.xml");
            Assert.Equal(File.ReadAllText(Path.Combine(ServerFolder, "config.xml")), File.ReadAllText(cached));
            Assert.Equal("1", run.Prefs["HAVE_XML_FROM_SERVER"]);
            Assert.Equal(Server + "configs/campaign_default.xml", run.Prefs["PMLoadedCampaign"]);

            run.Do("click Accept", "frames 120");
            Assert.Contains("components [Transform, ExponeaProvider]", run.Find("ExponeaProvider"));
            Assert.Contains("components [Transform, VPlayerProvider]", run.Find("VPlayerProvider"));
            Assert.Null(run.Find("FANProvider"));    // an ad provider no ad sequence names

            // PM_TESTER_GUI_ON from the served config, applied on the ready event, lets the corner drag open the overlay.
            run.Do("drag PMTesterGUI 1280 720");
            Assert.Contains("button: Open HELP", run.Screen);
        }

        // With the server stopped the cached copy is read; with no cache, the defaults and the local plist.
        [Fact]
        public void StartUp_ServerStopped_ReadsCachedCopy_WithoutCache_DefaultsAndLocalPlist()
        {
            string url;
            string data = NewDataFolder();
            using (var server = new StandIn())
            {
                url = server.Url + "config.xml";
                SetStartConfig(data, url);
                Assert.Equal("1", Run.Start(data).Do("frames 30").Prefs["HAVE_XML_FROM_SERVER"]);
            }

            Run cached = Run.Start(data).Do("frames 30");
            Assert.Contains(cached.Log, l => l.Contains("XmlLoader: ERROR XML -> Cannot connect to destination host. " + url));
            Assert.Equal("1", cached.Prefs["HAVE_XML_FROM_SERVER"]);
            Assert.Contains("box: Privacy", cached.Screen);    // the cached config's consent countries

            string fresh = NewDataFolder();
            SetStartConfig(fresh, url);
            Run local = Run.Start(fresh).Do("frames 30");
            Assert.Equal("0", local.Prefs["HAVE_XML_FROM_SERVER"]);
            Assert.False(File.Exists(Path.Combine(fresh, "PMXmls", new Uri(url).Authority, "config.xml")));
            Assert.Contains("box: Privacy", local.Screen);      // the local plist's consent countries
            local.Do("click Accept", "frames 120");
            Assert.NotNull(local.Find("ExponeaProvider"));       // the local plist's config started the providers
        }

        // A served key is read as its caller reads it (GameManager's crash-continue bonus); a missing key gives the
        // caller's default; a local key comes from the plist.
        [Fact]
        public void Parameters_ServedKeyIsRead_MissingKeyGivesCallersDefault()
        {
            Run run = Run.Start().Do("frames 30");
            Assert.Equal(15f, Call(run, "PluginManagerUtil", "GetRemoteParameterFloat", Param(run, "CRASH_CONTINUE_TIME_BONUS"), 10f));
            Assert.Equal(1.5f, Call(run, "PluginManagerUtil", "GetRemoteParameterFloat", Param(run, "CONTINUE_TIME_INCREASE"), 1.5f));
            Assert.Equal("com.example.parking", Call(run, "PluginManager", "GetLocalParameter", "appId"));
        }

        // A popup stays until its button is clicked; a prompt's typed text or its cancel reaches PluginManager's events.
        [Fact]
        public void PopupAndPrompt_WaitForTheClick_AnswerAndCancelReachPluginManagerEvents()
        {
            Run run = Run.Start().Do("frames 30", "click Accept", "frames 2");
            Call(run, "PluginManager", "GetRewardForCode");
            run.Do("frames 2");
            Assert.Contains("box: Reward code", run.Screen);
            run.Do("click CANCEL", "frames 2");
            Assert.DoesNotContain("box: Reward code", run.Screen);

            Call(run, "PluginManager", "GetRewardForCode");
            run.Do("frames 2", "type NOSUCHCODE", "click OK", "frames 3");
            Assert.Single(run.Log, l => l.StartsWith("PMRewardForCode : GetRewardFromServer : "));  // only the answered prompt asked the server
            run.Do("frames 30");
            Assert.Contains("label: WRONG CODE, PLEASE TRY AGAIN", run.Screen);
            run.Do("click OK", "frames 2");
            Assert.DoesNotContain("box: REDEEM ERROR", run.Screen);
        }

        // The rate prompt on return from the background; 5 stars pays the rate reward once, 2 stars opens the mail panel, Escape fails.
        [Fact]
        public void RateThisApp_FiveStarsPaysOnce_TwoStarsOpenMailPanel_EscapeCloses()
        {
            Run run = Run.Start().Do("frames 30", "click Accept", "frames 10", "pause", "resume", "frames 2");
            Assert.Contains("text: Rate this app", run.Screen);
            run.Do("tap RTAStar5", "frames 2");
            Assert.DoesNotContain("text: Rate this app", run.Screen);
            Assert.Equal(50, Coins(run));
            Assert.Single(run.Urls, "market://details?id=com.example.parking");
            Assert.Equal("1", run.Prefs["RateMeCompleted"]);

            run.Do("pause", "resume", "frames 2", "tap RTAStar2", "frames 2");
            Assert.Contains("text: Tell us what to improve", run.Screen);
            run.Do("type More trucks", "click Send", "frames 2");
            Assert.DoesNotContain("text: Rate this app", run.Screen);
            Assert.Single(run.Urls, "market://details?id=com.example.parking");

            run.Do("pause", "resume", "frames 2", "tap RTAStar5", "frames 2", "pause", "resume", "frames 2", "key Escape", "frames 2");
            Assert.DoesNotContain("text: Rate this app", run.Screen);
            Assert.Equal(50, Coins(run));
        }

        // Pause saves the session time; resume raises BackFromBackgroundEvent (the from-background ad) and, within the
        // config's refresh interval, downloads nothing; the served notifications are stored.
        [Fact]
        public void BackFromBackground_SavesSessionTime_RaisesEvent_KeepsConfigWithinInterval()
        {
            Run run = Run.Start().Do("frames 30", "click Accept", "frames 60");
            int downloads = run.Log.Count(l => l == "加载完成");
            run.Do("pause");
            Assert.True(float.Parse(run.Prefs["PM_SESSION_TIME"], System.Globalization.CultureInfo.InvariantCulture) > 2f);
            run.Do("frames 30", "resume", "frames 40");
            Assert.Contains("=====SHOW CACHED FULL SCREEN VARIANT FROM_BACKGROUND", run.Log);
            Assert.Equal(downloads, run.Log.Count(l => l == "加载完成"));
            Assert.Equal("Your cars are waiting in the garage!", run.Prefs["PM_LOCAL_NOTIFICATION_BODY_1"]);
            Assert.Equal("24", run.Prefs["PM_LOCAL_NOTIFICATION_FIREDATE_1"]);
        }

        // Like and follow open their pages; a return more than 5 s later pays the served reward once.
        [Fact]
        public void Social_LikeAndFollowOpenPages_ReturnAfterFiveSecondsPaysOnce()
        {
            Run run = Run.Start().Do("frames 30", "click Accept", "frames 200");
            Call(run, "PluginAgents.SocialAgent", "LikeFacebook");
            run.Do("frames 2", "pause", "frames 2", "resume");
            Assert.Equal(0, Coins(run));                  // back too soon
            Call(run, "PluginAgents.SocialAgent", "LikeFacebook");
            run.Do("frames 2", "pause", "frames 200", "resume");
            Assert.Contains("https://www.facebook.com/Example-Studio-FACEBOOK_PAGE_ID?ref=0", run.Urls);
            Assert.Equal(30, Coins(run));

            Call(run, "PluginAgents.SocialAgent", "FollowTwitter");
            run.Do("frames 20", "pause", "frames 200", "resume");
            Assert.Equal(new[] { "twitter://user?id=TWITTER_USER_ID", "https://twitter.com/intent/follow?screen_name=examplestudio" }, run.Urls.Where(u => u.Contains("twitter")));
            Assert.Equal(60, Coins(run));

            Call(run, "PluginAgents.SocialAgent", "LikeFacebook");
            run.Do("frames 2", "pause", "frames 200", "resume");
            Assert.Equal(60, Coins(run));
        }

        // The consent form is shown, the answer is kept and HasConsent answers it; ChangeConsents shows the form again.
        [Fact]
        public void Consent_FormAnswered_HasConsentFollowsIt_ChangeConsentsShowsForm()
        {
            Run run = Run.Start().Do("frames 30");
            Assert.Contains("box: Privacy", run.Screen);
            run.Do("click Decline", "frames 120");
            Assert.Equal("0", run.Prefs["PM_CONSENT_analytics"]);
            Assert.False(HasConsent(run, "advertisements"));
            Assert.True(run.Prefs.ContainsKey("PM_CONSENT_USER_ID"));   // the ad tracker's anonymous id for a refused analytics consent
            Assert.DoesNotContain("==== vplayer init provider", run.Log);

            Call(run, "PluginManager", "ChangeConsents");
            run.Do("frames 2");
            Assert.Contains("box: Privacy", run.Screen);
            run.Do("click Accept", "frames 2");
            Assert.Equal("1", run.Prefs["PM_CONSENT_advertisements"]);
            Assert.True(HasConsent(run, "advertisements"));
        }

        // The code goes to the reward server's stand-in in a signed request; it answers a known code's rewards and refuses the rest.
        [Fact]
        public void RewardForCode_KnownCodeAnswersItsRewards_UnknownAndEmptyCodesRefused()
        {
            Run run = Run.Start().Do("frames 30", "click Accept", "frames 2");
            Call(run, "PluginManager", "GetRewardForCode");
            run.Do("frames 2", "type PARKING100", "click OK", "frames 30");
            Assert.Contains("PMRewardForCode : GetRewardFromServer : {\"Success\": true, \"Rewards\": {\"COINS\": 100}}", run.Log);
            Assert.DoesNotContain("box: REDEEM ERROR", run.Screen);

            Call(run, "PluginManager", "GetRewardForCode");
            run.Do("frames 2", "click OK", "frames 30");
            Assert.Contains("label: WRONG CODE, PLEASE TRY AGAIN", run.Screen);
        }

        // The overlay opens by its corner drag; FPS, providers, plist, clear prefs, the test-config switch and the forced debug log do what they say.
        [Fact]
        public void TesterTools_CornerDragOpensOverlay_ButtonsDoWhatTheySay()
        {
            Run run = Run.Start().Do("frames 30", "click Accept", "frames 120");
            run.Do("drag PMTesterGUI 1280 720");
            Assert.Contains("button: Toggle FPS", run.Screen);
            run.Do("click Toggle FPS", "frames 20");
            Assert.Contains(run.Screen, l => l.StartsWith("label: FPS: 30.00"));
            run.Do("click Show Providers", "frames 2");
            Assert.Contains("field: EX", run.Screen);
            run.Do("click Show Plist", "frames 2");
            Assert.Contains("field: " + Server + "config.xml", run.Screen);
            run.Do("click Clear all Prefs", "frames 1");
            Assert.DoesNotContain("HAVE_XML_FROM_SERVER", run.Prefs.Keys);
            run.Do("click Show Config Editor", "frames 2", "click Start With Test Config", "frames 2");
            Assert.Equal(Server + "config.xml_TEST", run.Prefs["PM_NEW_START_CNF_FOR_TEST"]);
            run.Do("click FORCE DEBUG LOG", "frames 2");
            Assert.DoesNotContain("button: FORCE DEBUG LOG", run.Screen);    // the debug log is on: its button goes

            // The test config shows the FPS counter from the start and refreshes itself on every return.
            Run again = Run.Start(run.DataPath).Do("frames 30");
            Assert.Contains(again.Screen, l => l.StartsWith("label: FPS:"));
            int downloads = again.Log.Count(l => l == "加载完成");
            again.Do("pause", "resume", "frames 10");
            Assert.True(again.Log.Count(l => l == "加载完成") > downloads);
            again.Do("drag PMTesterGUI 1280 720", "click Show Config Editor", "frames 2", "click Load Test Config", "frames 30");
            Assert.Contains("label: Config loaded", again.Screen);
            again.Do("click Start With Production Config", "frames 2");
            Assert.Contains("label: Next starts use " + Server + "config.xml", again.Screen);
        }

        static string ServerFolder
        {
            get
            {
                for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
                    if (Directory.Exists(Path.Combine(dir, "stubs", "server"))) return Path.Combine(dir, "stubs", "server");
                throw new DirectoryNotFoundException("stubs/server");
            }
        }

        static string NewDataFolder()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            return data;
        }

        // What the tester overlay's "Start With Test Config" leaves in the saved data, for another config address.
        static void SetStartConfig(string data, string url)
        {
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), JsonSerializer.Serialize(new { PM_NEW_START_CNF_FOR_TEST = new[] { "s", url } }));
        }

        static int Coins(Run run)
        {
            string data;
            if (!run.Prefs.TryGetValue("Store/StoreData", out data)) return 0;
            using (JsonDocument doc = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(data))))
                return doc.RootElement.GetProperty("CurrencyCount").GetInt32();
        }

        // The run's own copy of the game (each run loads it in its own context).
        static Assembly Game(Run run)
        {
            var host = (Type)typeof(Run).GetField("host", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run);
            return AssemblyLoadContext.GetLoadContext(host.Assembly).Assemblies.First(a => a.GetName().Name == "Assembly-CSharp");
        }

        static object Param(Run run, string name)
        {
            return Enum.Parse(Game(run).GetType("RemoteParamName"), name);
        }

        static bool HasConsent(Run run, string type)
        {
            object consents = Game(run).GetType("ConsentManager").GetProperty("Instance").GetValue(null);
            return (bool)consents.GetType().GetMethod("HasConsent").Invoke(consents, new[] { Enum.Parse(Game(run).GetType("ConsentType"), type) });
        }

        // A call no game code makes (a UI the game doesn't have): the test's own call of the entry point.
        static object Call(Run run, string type, string method, params object[] args)
        {
            MethodInfo m = Game(run).GetType(type).GetMethod(method, BindingFlags.Public | BindingFlags.Static, null, args.Select(a => a.GetType()).ToArray(), null);
            return m.Invoke(null, args);
        }

        // A config server the test can stop: serves stubs/server's files on a free port of 127.0.0.1.
        sealed class StandIn : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;

            public StandIn()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                Task.Run(Serve);
            }

            void Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    string file = Path.Combine(ServerFolder, context.Request.Url.AbsolutePath.TrimStart('/'));
                    byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                    context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                listener.Stop();
                listener.Close();
            }
        }
    }
}
