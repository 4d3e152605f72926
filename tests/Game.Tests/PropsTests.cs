/*
 * Tests the in-level props bar. Each test boots to the map with saved values, starts a level
 * through InLevel, taps a prop button and touches a cell with a zero-length swap command. Results
 * are read from ChessManager's grid, from the prop stock that PropsConfig reports, and from the
 * tutorial state in TeachInSidePropsManager.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // In-level props and their first-use tutorial, on the Game scene's props bar.
    public class PropsTests
    {
        /// <summary>
        /// Boots to the map with the given highest passed level and saved key/value pairs, taps the
        /// level's star button and the task tip's Play, then waits three seconds for the Game
        /// scene.
        /// </summary>
        static Player InLevel(int highest, int level, params string[] saved)
        {
            Player p = Player.OnMap(highest, saved);
            p.Command("tap LevelStarBtn" + level);
            p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
            p.Run(3f);
            return p;
        }

        /// <summary>
        /// Reads a prop's current stock from PropsConfig; a value of 0 after one use shows the
        /// single unit was spent.
        /// </summary>
        static int Tools(PropsEffectType type)
        {
            return PropsConfig.Instance.GetPropsInfo(type).propsNum;
        }

        [Fact]
        public void RowRocketClearsTheTappedRowAndIsSpent()
        {
            // The saved 3ToolAmount of 1 gives one row rocket, as the stock of 0 after the use
            // confirms.
            using (Player p = InLevel(13, 1, "3ToolAmount", "1"))
            {
                // Holding references to row 4's nine pieces lets the check tell that each cell was
                // cleared and refilled, not left as it was.
                Chess[] row = Enumerable.Range(0, 9).Select(x => ChessManager.Instance.gridChess[x, 4]).ToArray();
                p.Command("tap UICamera/GameCanvas/Props/m_PropsRowElim");
                // A touch on cell 4,4.
                p.Command("swap 4 4 4 4");
                p.Run(3f);

                // Every cell in the row holds a different, non-null piece afterwards, and the move
                // counter reads 20.
                Assert.All(Enumerable.Range(0, 9), x => Assert.NotSame(row[x], ChessManager.Instance.gridChess[x, 4]));
                Assert.All(Enumerable.Range(0, 9), x => Assert.NotNull(ChessManager.Instance.gridChess[x, 4]));
                Assert.Equal(0, Tools(PropsEffectType.ElimRow));
                Assert.Equal("20", GameController.Instance.m_GameUI.m_RemainMoves.text);
            }
        }

        [Fact]
        public void HammerClearsTheTappedPieceAndIsSpent()
        {
            // The saved 1ToolAmount of 1 gives one hammer.
            using (Player p = InLevel(10, 1, "1ToolAmount", "1"))
            {
                Chess hit = ChessManager.Instance.gridChess[4, 4];
                p.Command("tap UICamera/GameCanvas/Props/m_PropsHammer");
                p.Command("swap 4 4 4 4");
                p.Run(2f);

                Assert.NotSame(hit, ChessManager.Instance.gridChess[4, 4]);
                Assert.Equal(0, Tools(PropsEffectType.ElimOne));
                // The hammer sound plays on the second source, mAudiosource2, not on the main one.
                Assert.Same(SoundControl.Instance.hammer, SoundControl.Instance.mAudiosource2.LastPlayed);
            }
        }

        [Fact]
        public void PropWithoutStockOpensTheBuyDialogALockedOneDoesNot()
        {
            // With no saved stock, the hammer count is zero.
            using (Player p = InLevel(10, 1))
            {
                // Tapping a prop that has no stock opens the buy dialog, titled with the prop's
                // name.
                p.Command("tap UICamera/GameCanvas/Props/m_PropsHammer");
                LevelUI.BuyPropsTipUI buy = UnityEngine.Object.FindObjectOfType<LevelUI.BuyPropsTipUI>();
                Assert.Equal("Hammer", buy.m_Title.text);
                p.Command("tap CommonTipUI/BuyPropsTipUI/CloseButton");
                Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUI.BuyPropsTipUI>());

                // The switch opens at level 26: a toast, no dialog.
                p.Command("tap UICamera/GameCanvas/Props/m_PropsSwap");
                // At highest level 10 the switch is still locked, so tapping it opens no buy
                // dialog.
                Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUI.BuyPropsTipUI>());
            }
        }

        [Fact]
        public void HammerUnlockLevelGivesThreeAndTeachesItOnce()
        {
            // Highest 6 and level 7: the hammer's unlock level opens a dialog whose Give button
            // grants three hammers and starts the hammer tutorial.
            using (Player p = InLevel(6, 7))
            {
                p.Command("tap CommonTipUI/BuyPropsTipUI/GiveButton");
                Assert.Equal(3, Tools(PropsEffectType.ElimOne));
                Assert.Equal(PropsEffectType.ElimOne, TeachInSidePropsManager.Instance.mPropEffectType);

                p.Command("tap UICamera/GameCanvas/Props/m_PropsHammer");
                // Only the scripted cell takes the hammer.
                p.Command("swap 3 3 3 3");
                // A touch on 3,3 leaves the tutorial running. The scripted cell at 4,6 ends it and
                // saves 2 under ElimOne_HasTeach.
                Assert.NotNull(TeachInSidePropsManager.Instance);
                p.Command("swap 4 6 4 6");
                Assert.Null(TeachInSidePropsManager.Instance);
                Assert.Equal("2", ArchiveManager.GetString("ElimOne_HasTeach"));
            }
        }
    }
}
