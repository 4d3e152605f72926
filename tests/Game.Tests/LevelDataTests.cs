/*
 * Reads level data through LevelManager and LevelConfig, with no Example.Program.Start call, so
 * only the stored data is checked. It checks level 1's board layout and its colour list, then that
 * every configured level loads a full board and has something to play for.
 */
using System.Linq;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    public class LevelDataTests
    {
        [Fact]
        public void LevelFileGivesTheBoardItsMapDescribesRowsFlipped()
        {
            using (new Player(boot: false))
            {
                LevelGameInfo info = LevelManager.Instance.GetLevelInfo(1);

                // 81 map entries fill a 9 by 9 board, which is why the mapArray indices below run
                // from 0 to 8.
                Assert.Equal(81, info.map.Count);
                // The file's first row is the board's top row: its corners hold no cell.
                Assert.Equal(GridType.Invalid, info.mapArray[0, 8].gridType);
                Assert.Equal(GridType.Invalid, info.mapArray[8, 8].gridType);
                Assert.Equal(GridType.Normal, info.mapArray[0, 0].gridType);
                Assert.Equal(GridType.Normal, info.mapArray[1, 8].gridType);
                // The colour list must keep this exact order, not just this set of colours.
                Assert.Equal(new[] { "R", "Y", "B", "G" }, info.color.ToArray());
            }
        }

        [Fact]
        public void EveryLevelTheConfigListsHasABoardAndATarget()
        {
            using (new Player(boot: false))
            {
                Assert.Equal(280, LevelConfig.Instance.m_LevelList.Count);
                foreach (LevelInfo level in LevelConfig.Instance.m_LevelList)
                {
                    LevelGameInfo info = LevelManager.Instance.GetLevelInfo(level.levelId);
                    Assert.Equal(81, info.map.Count);
                    // Either field passes the check, so a level with boss info still passes when
                    // its target is null.
                    Assert.True(info.target != null || info.bossInfo != null);
                }
            }
        }
    }
}
