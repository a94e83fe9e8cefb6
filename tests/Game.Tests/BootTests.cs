using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void Boot_HidesNoticeLoadsSceneOneAndRequestsBannerEvery20Seconds()
        {
            Run.Start();
            Assert.Contains("killer--InitManager--Awake", Host.Log);
            Assert.False(Host.Named("jiankang").activeSelf);
            Run.Do("frames 1");
            Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Null(GameObject.Find("InitManager"));
            Assert.NotNull(GameObject.Find("MyGameManagerController"));
            Assert.Single(Host.BridgeCalls, c => c.Contains("mediaLoadBanner"));
            Run.Do("frames 600");
            Assert.Equal(2, Host.BridgeCalls.Count(c => c.Contains("mediaLoadBanner(True)")));
        }
    }
}
