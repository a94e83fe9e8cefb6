using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void Boot_HidesNoticeLoadsSceneOneAndRequestsBannerEvery20Seconds()
        {
            Run run = Run.Start();
            Assert.Contains("killer--InitManager--Awake", run.Log);
            Assert.Contains("active False", run.Find("jiankang"));
            run.Do("frames 1");
            Assert.Null(run.Find("InitManager"));
            Assert.Contains("MyGameManagerController]", run.Find("MyGameManagerController"));
            Assert.Single(run.Bridge, c => c.Contains("mediaLoadBanner(True)"));
            run.Do("frames 600");
            Assert.Equal(2, run.Bridge.Count(c => c.Contains("mediaLoadBanner(True)")));
        }
    }
}
