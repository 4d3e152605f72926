using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;
using ZalvoRo;

namespace Game.Tests
{
    public class MapTests
    {
        readonly ITestOutputHelper output;

        public MapTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        static Player OnMap(int highest, params string[] saved)
        {
            Player p = new Player(boot: false);
            ArchiveManager.SetString("HighestPassedLevel", highest.ToString());
            for (int i = 0; i < saved.Length; i += 2)
            {
                ArchiveManager.SetString(saved[i], saved[i + 1]);
            }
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
                foreach (LevelStarBtnControl b in UnityEngine.Object.FindObjectsOfType<LevelStarBtnControl>().OrderBy(b => b.level))
                {
                    output.WriteLine(b.name + " " + b.mButton.enabled + " head " + b.mHeadProtrait.gameObject.activeSelf + " chest " + b.mJewelbox.gameObject.activeSelf);
                }
            }
        }
    }
}
