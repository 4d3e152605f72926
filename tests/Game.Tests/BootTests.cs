using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // Jobs 1 (boot and routing), 2 (the dialog queue) and 4 (config assets), from the first scene.
    public class BootTests
    {
        static bool PlayShown()
        {
            GameObject play = GameObject.Find("LoadingConfig/PlayButton");
            return play != null && play.activeInHierarchy;
        }

        [Fact]
        public void FreshPlayerSeesPlayAfterTheBarAndGoesToLevelOne()
        {
            using (Player p = new Player())
            {
                p.Run(0.8f);
                Assert.False(PlayShown());
                p.Run(0.4f);
                Assert.True(PlayShown());
                Assert.Contains(p.Server.Requests, r => r.Contains("syncUserData.do"));

                p.Command("tap LoadingConfig/PlayButton");

                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.Equal(1, GameData.Instance.currentLevelInfo.levelId);
            }
        }
    }
}
