using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using ZalvoRo;

namespace Game.Tests
{
    // Jobs 46 (language and fonts), 47 (sound, music, settings), 48 (rate prompt, cross-promotion),
    // 49 (notifications, Android bridge) and 50 (debug tools).
    public class MiscTests
    {
        readonly ITestOutputHelper output;

        public MiscTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        static Player OnMap(int highest)
        {
            Player p = new Player(boot: false);
            ArchiveManager.SetString("HighestPassedLevel", highest.ToString());
            Example.Program.Start();
            p.Run(1.5f);
            p.Command("tap LoadingConfig/PlayButton");
            Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            return p;
        }

        [Fact]
        public void Explore()
        {
            using (Player p = OnMap(10))
            {
                output.WriteLine(p.Command("show"));
                EngineHost.ApplicationPause(true);
                p.Run(0.5f);
                output.WriteLine(p.Command("show"));
            }
        }
    }
}
