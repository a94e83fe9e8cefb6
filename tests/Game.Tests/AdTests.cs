using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Ads, cross-promotion, interactive icons, tracking and the resource cache, against the config server's
    /// stand-in (stubs/server: its campaign names the ad sequences, stubs/server/crosspromo the cross-promo config, the
    /// icons list and the creatives) and a tracking server's stand-in at the config's PM_AD_TRACKER_URL.
    /// </summary>
    public class AdTests
    {
        // The start: config downloaded, consents accepted, providers made, the cross-promo config parsed.
        static Run Started(string dataPath = null)
        {
            return Run.Start(dataPath).Do("frames 200", "click Accept", "frames 300");
        }

        // Icons show on a menu opened once the config allows them: the main menu is left and opened again.
        static Run AtMainMenuWithIcons(Run run)
        {
            return run.Do("key Escape", "frames 30", "tap SettingsButton", "frames 30", "key Escape", "frames 60");
        }

        static bool Shows(Run run, string prefix) { return run.Screen.Any(l => l.StartsWith(prefix)); }

        /// <summary>The tracking server's stand-in: answers every ping and keeps its path.</summary>
        sealed class Tracker : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            readonly List<string> pings = new List<string>();

            public Tracker()
            {
                listener.Prefixes.Add("http://127.0.0.1:8766/");
                listener.Start();
                Listen();
            }

            async void Listen()
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = await listener.GetContextAsync();
                        lock (pings) pings.Add(context.Request.RawUrl);
                        context.Response.Close();
                    }
                    catch (Exception) { return; }
                }
            }

            public List<string> Pings { get { lock (pings) return pings.ToList(); } }
            public void Dispose() { listener.Close(); }
        }

        [Fact]
        public void AdPolicy_PauseMenuAndBackToMenuAskForAnInterstitial_NoneWhileTheLevelLoads()
        {
            Run run = Started().Do("key Escape", "frames 30", "tap SettingsButton", "frames 30");
            Assert.Contains(run.Bridge, c => c.Contains("mediaLoadInter"));

            // Back from the background while the level loads: asked for, but ads are blocked in a level.
            run.Do("key Escape", "frames 400", "tap PlayButton", "frames 30", "tap Number", "frames 20", "pause", "resume", "frames 40");
            Assert.Contains("=====SHOW CACHED FULL SCREEN VARIANT FROM_BACKGROUND", run.Log);
            Assert.False(Shows(run, "ad: CrossPromo"));

            run.Do("click Not now", "frames 30", "tap PauseButton", "frames 30");
            Assert.Contains("=====SHOW CACHED FULL SCREEN VARIANT ON_PAUSE", run.Log);
            Assert.Equal(2, run.Bridge.Count(c => c.Contains("mediaLoadInter")));
            Assert.Contains("ad: CrossPromoCreative 800x450", run.Screen);

            // From the pause menu back to the main menu: one asked for there too.
            run.Do("tap CrossPromoClose", "frames 5", "tap PauseMenuButton", "frames 60");
            Assert.Contains("menu: Play", run.Screen);
            Assert.Contains("=====SHOW CACHED FULL SCREEN VARIANT BACK_TO_MAINMENU", run.Log);
        }

        [Fact]
        public void AdPolicy_NoInterstitialAfterAnAdRemovingPurchase()
        {
            // The test's own purchase: the editor platform keeps a bought item as its hashed key set to 1.
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            var prefs = new Dictionary<string, string[]> { { Fnv("iap_no_ads"), new[] { "i", "1" } } };
            File.WriteAllText(Path.Combine(data, "playerprefs.json"), JsonSerializer.Serialize(prefs));

            Run run = Started(data);
            Assert.Equal("1", run.Prefs["PM_BLOCK_ADS_AFTER_INAPP"]);
            Assert.False(Shows(run, "ad: CrossPromo"));
            run.Do("frames 600", "tap PlayButton", "frames 30", "tap Number", "frames 200", "tap PauseButton", "frames 30");
            Assert.Contains(run.Screen, l => l == "menu: PauseMenu");
            Assert.False(Shows(run, "ad: CrossPromo"));
        }

        static string Fnv(string text)
        {
            ulong hash = 14695981039346656037UL;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(text)) { hash ^= b; hash *= 1099511628211UL; }
            return hash.ToString("x16");
        }

        [Fact]
        public void AdSequence_AaTwiceEmpty_ShowsTheCrossPromoOnTheFirstAndFourthAsk()
        {
            // AD_SEQUENCE "AA;2-Empty": cross-promo, the empty provider twice, cross-promo again. Each coming back from
            // the background asks for one, 11 s apart (DELAY_BETWEEN_ADS 10); the rate-this-app prompt is dismissed.
            Run run = Started().Do("key Escape", "frames 500");
            var shown = new List<bool>();
            for (int ask = 0; ask < 4; ask++)
            {
                run.Do("pause", "resume", "frames 30");
                shown.Add(Shows(run, "ad: CrossPromoCreative"));
                // The red cross closes the first, Escape the last.
                if (shown[ask]) run.Do(ask == 0 ? "tap CrossPromoClose" : "key Escape", "frames 5");
                run.Do("click Not now", "frames 300");
            }
            Assert.Equal(new[] { true, false, false, true }, shown);
            Assert.False(Shows(run, "ad: CrossPromo"));
        }

        [Fact]
        public void Providers_MadeByClassNameFromTheProvidersData_DoTheirPart()
        {
            using (var tracker = new Tracker())
            {
                Run run = Started();
                foreach (string provider in new[] { "EmptyAdProvider", "FANProvider", "AppOnboardProvider", "PMUAProvider", "ExponeaProvider", "VPlayerProvider" })
                    Assert.Contains("parent EditorPluginManager", run.Find(provider));
                Assert.Equal("essential_tracking", run.Prefs["PM_EXPONA_SAMPLING"]);
                Assert.NotNull(run.Find("__AppOnboard_bridge"));
                Assert.Contains(tracker.Pings, p => p.StartsWith("/trackcp/requested?") && p.Contains("&Provider=AOB&") && p.Contains("&Type=vi&"));
            }
        }

        [Fact]
        public void CrossPromo_FirstInterstitialAtStart_ClickOpensStorePageAndIsTracked()
        {
            using (var tracker = new Tracker())
            {
                Run run = Started();
                Assert.Equal("http://127.0.0.1:8765/crosspromo/android_all.json", run.Prefs["PM_CP_CONF"]);
                Assert.Contains("ad: CrossPromoCreative 800x450", run.Screen);
                Assert.Contains("ad: CrossPromoClose 64x64", run.Screen);
                run.Do("tap CrossPromoCreative", "frames 5");
                Assert.Equal(new[] { "market://details?id=com.example.racing" }, run.Urls);
                Assert.False(Shows(run, "ad: CrossPromo"));
                Assert.Contains(tracker.Pings, p => p.StartsWith("/trackcp/clicked?") && p.Contains("&Provider=AA&") && p.Contains("&From=com.example.racing&"));

                // The next start shows the saved picture (replaced on disk by a 64-pixel one).
                File.WriteAllBytes(Path.Combine(run.DataPath, "PMResources", "PMCPFirst_com.example.racing"), Png(64, 64));
                Assert.Contains("ad: CrossPromoCreative 64x64", Run.Start(run.DataPath).Do("frames 200").Screen);
            }
        }

        [Fact]
        public void InteractiveIcons_PlacedOnTheMainMenu_RotateOnTheirTimer_TapOpensStorePage()
        {
            using (var tracker = new Tracker())
            {
                Run run = AtMainMenuWithIcons(Started());
                // racing 128 px, boat 120, truck 112 (the icons list's order by priority); two places on the main menu.
                Assert.Equal(new[] { "ad: InteractiveIconTexture 120x120", "ad: InteractiveIconTexture 128x128" }, run.Screen.Where(l => l.StartsWith("ad: Interactive")).OrderBy(l => l));
                run.Do("frames 300");
                Assert.Equal(new[] { "ad: InteractiveIconTexture 112x112", "ad: InteractiveIconTexture 128x128" }, run.Screen.Where(l => l.StartsWith("ad: Interactive")).OrderBy(l => l));
                // The left place now shows the truck icon, the right one racing again.
                run.Do("tap IconPlacePlayLeft", "frames 5");
                Assert.Equal(new[] { "market://details?id=com.example.truck" }, run.Urls);
                Assert.Contains(tracker.Pings, p => p.StartsWith("/trackcp/clicked?") && p.Contains("&Provider=II&Type=ii&"));
            }
        }

        [Fact]
        public void Tracking_InstallAndDisplayPingsCarryTheAppAndPerAppCounts()
        {
            using (var tracker = new Tracker())
            {
                AtMainMenuWithIcons(Started()).Do("frames 300");
                List<string> pings = tracker.Pings;
                Assert.Contains(pings, p => p.StartsWith("/trackcp/installed?") && p.Contains("&App=com.example.parking&Platform=android"));
                // The racing icon is shown twice: its second display counts 2 for that app.
                Assert.Contains(pings, p => p.StartsWith("/trackcp/displayed?") && p.Contains("&Ads=com.example.racing&Type=ii&") && p.EndsWith("&Repetition=2"));
                Assert.Contains(pings, p => p.StartsWith("/trackcp/displayed?") && p.Contains("&Ads=com.example.truck&Type=ii&") && p.EndsWith("&Repetition=1"));
            }
        }

        [Fact]
        public void ResourceCache_IconsSavedAsPngWithIndex_ReleasedThenLoadedFromDisk_AlsoOnTheNextStart()
        {
            Run first = AtMainMenuWithIcons(Started());
            string cache = Path.Combine(first.DataPath, "PMResources");
            string racing = Path.Combine(cache, "PMII_com.example.racing");
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(racing).Take(4));
            Assert.Contains("PMII_com.example.racing", File.ReadAllText(Path.Combine(cache, "resourcesInfo")));

            // The saved picture is what shows once the shown one is released: replaced on disk by a 64-pixel one, the
            // racing icon comes back after the rotation read from the file; on the next start likewise.
            File.WriteAllBytes(racing, Png(64, 64));
            first.Do("frames 300");
            Assert.Contains("ad: InteractiveIconTexture 64x64", first.Screen);
            first.Do("quit");

            File.WriteAllBytes(racing, Png(48, 48));
            Run second = AtMainMenuWithIcons(Started(first.DataPath));
            Assert.Contains("ad: InteractiveIconTexture 48x48", second.Screen);
        }

        static byte[] Png(int width, int height)
        {
            var header = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
            byte[] size = new byte[8];
            size[2] = (byte)(width >> 8); size[3] = (byte)width; size[6] = (byte)(height >> 8); size[7] = (byte)height;
            return header.Concat(size).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray();
        }
    }
}
