using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        // Scene 0 hides the notice and loads scene 1; scene 1's LoadSceneAfterInit runs the application's start-up
        // (plugin manager, store, SDK bridge...) and opens the menu scene; the banner is asked for at once and every 20 s.
        [Fact]
        public void Boot_HidesNoticeLoadsSceneOneAndRequestsBannerEvery20Seconds()
        {
            Run run = Run.Start();
            Assert.Contains("killer--InitManager--Awake", run.Log);
            Assert.Contains("active False", run.Find("jiankang"));
            run.Do("frames 1");
            Assert.Null(run.Find("InitManager"));
            Assert.Contains("MyGameManagerController]", run.Find("MyGameManagerController"));
            Assert.Contains("LoadSceneAfterInit]", run.Find("LoadSceneAfterInit"));
            Assert.Single(run.Bridge, c => c.Contains("mediaLoadBanner(True)"));

            run.Do("frames 30");
            Assert.Null(run.Find("LoadSceneAfterInit"));    // the menu scene replaced the loading scene
            Assert.Contains("parent PluginManagerStuff", run.Find("PluginManager"));
            Assert.Contains("parent PluginManager", run.Find("EditorPluginManager"));
            Assert.Contains("INIT INAPPS WAS SUCCESS", run.Log);          // the store's in-app start-up
            Assert.Contains("killer--UnityCallSDK初始化完成", run.Log);      // the SDK bridge's start-up
            Assert.Equal("4", run.Prefs["QualitySelected"]);              // the first-run quality choice

            run.Do("frames 600");
            Assert.Equal(2, run.Bridge.Count(c => c.Contains("mediaLoadBanner(True)")));
        }
    }
}
