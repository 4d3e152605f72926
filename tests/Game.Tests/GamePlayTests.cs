// Playing a level on scene "Game": the board built from the level,
// swaps, clears, drops and refills, hints and reshuffles, targets, the win sequence, score and
// stars. Level 1's board is fixed by its file: the only move is (3,4)<->(4,4), three reds in
// column 4, and the greens that then fall make a cascade of three.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    /// <summary>
    /// Most facts skip the map: Play sets the current level and loads the Game scene directly, and
    /// Level1 marks the tutorial seen so that any swap can be made on the fixed board.
    /// </summary>
    public class GamePlayTests
    {
        // Scene "Game" on the level, from the loading screen, as the level-start dialog leaves it.
        static void Play(Player p, LevelInfo level, float seconds = 3f)
        {
            // Two seconds pass the loading screen; the level is set before LoadScene so that the
            // Game scene starts from it.
            p.Run(2f);
            GameData.Instance.currentLevelInfo = level;
            SceneManager.LoadScene("Game");
            p.Run(seconds);
        }

        // Level 1 with its tutorial already seen.
        static LevelInfo Level1()
        {
            // 2 is the value the tutorial writes when passed, so level 1 starts without the
            // tutorial and accepts any swap.
            ArchiveManager.SetString("lv1TeachPassed", "2");
            return LevelConfig.Instance.GetLevelInfo(1);
        }

        // Steps frames until the condition holds, at most the given game time.
        static void Until(Func<bool> condition, float seconds)
        {
            // Time advances one EngineHost frame per step; the condition is tested before each
            // step, so no step is taken if it already holds.
            for (float t = 0; t < seconds && !condition(); t += EngineHost.FrameTime)
            {
                EngineHost.Step();
            }
            // Fails the fact if time ran out before the condition held.
            Assert.True(condition());
        }

        static Chess At(int x, int y)
        {
            return ChessManager.Instance.gridChess[x, y];
        }

        static string MovesLabel => GameController.Instance.m_GameUI.m_RemainMoves.text;

        static TargetItemUI Target(string name) => GameController.Instance.m_GameUI.m_TargetUI.GetTargetItemUIDictionary()[name];

        /// <summary>
        /// InGame with no processing and no queued tasks: the board has settled and will take a
        /// swap.
        /// </summary>
        static bool Idle => GameController.Instance.GetGameState() == GameState.InGame && !GameController.Instance.InProcessing
            && TaskManager.Instance.taskList.Count == 0;

        // Lines of three or more same-coloured plain pieces on the board.
        static int Lines()
        {
            int lines = 0;
            // A cell past row or column 8, or an empty one, reads as Invalid, so runs that would
            // cross the edge never match and x + 2 never indexes outside the 9 by 9 array.
            Func<int, int, ChessColor> color = (x, y) => x < 9 && y < 9 && At(x, y) != null ? At(x, y).chessColor : ChessColor.Invalid;
            for (int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    ChessColor c = color(x, y);
                    // Counted once per cell that starts a run of three to the right or upward, so
                    // a run of four counts twice; the facts only compare the total with 0.
                    if (c != ChessColor.Invalid && ((color(x + 1, y) == c && color(x + 2, y) == c) || (color(x, y + 1) == c && color(x, y + 2) == c)))
                    {
                        lines++;
                    }
                }
            }
            return lines;
        }

        [Fact]
        public void TheBoardIsBuiltFromTheLevelFileThenPlayStarts()
        {
            using (var p = new Player())
            {
                LevelInfo level = LevelConfig.Instance.GetLevelInfo(1);
                // After one second, the targets' overlay is showing and the game is still Ready.
                Play(p, level, 1f);
                Assert.Equal(GameState.Ready, GameController.Instance.GetGameState());
                Assert.True(GameController.Instance.m_TargetTipUI.gameObject.activeSelf);

                p.Run(1.5f);
                // 1.5 seconds later play has begun.
                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
                for (int x = 0; x < 9; x++)
                {
                    for (int y = 0; y < 9; y++)
                    {
                        MapItem item = level.gameInfo.mapArray[x, y];
                        if (item.gridType == GridType.Invalid)
                        {
                            // Invalid grid cells hold no piece, and their cell objects are hidden.
                            Assert.Null(At(x, y));
                            Assert.False(GridManager.Instance.gridCells[x, y].gameObject.activeSelf);
                        }
                        else
                        {
                            // Each piece is named after its cell, Chess_x_y.
                            Assert.Equal(string.Format("Chess_{0}_{1}", x, y), At(x, y).name);
                            Assert.Equal(item.chessColor, At(x, y).chessColor);
                        }
                    }
                }
                // The file's board starts with no line.
                Assert.Equal(0, Lines());
                Assert.Equal("20", MovesLabel);
                Assert.Equal("10", Target("R").m_TargetRemainNum.text);
                Assert.True(GameController.Instance.m_GameUI.m_TargetUI.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ASwapThatMatchesClearsSpendsAMoveAndALifeAndOneThatDoesNotBouncesBack()
        {
            using (var p = new Player())
            {
                Play(p, Level1());
                Assert.Equal(5, GameInfoManager.CreateInstance().lifeAmount);

                // Example.Program.Swap makes the swap directly rather than through command text.
                Example.Program.Swap(3, 4, 4, 4);
                p.Run(0.1f);
                // A tenth of a second later, the three reds at (4,3) to (4,5) are gone and scored
                // 60.
                Assert.Null(At(4, 3));
                Assert.Null(At(4, 4));
                Assert.Null(At(4, 5));
                Assert.Equal(60, ScoreManager.Instance.totlaScore);
                Assert.Equal("19", MovesLabel);
                // The first move costs a life, which is saved to the archive at once as
                // LifeAmount.
                Assert.Equal(4, GameInfoManager.CreateInstance().lifeAmount);
                Assert.Equal("4", ArchiveManager.GetString("LifeAmount"));

                // The count drops as the cleared pieces reach the target bar.
                Until(() => Target("R").m_TargetRemainNum.text == "7", 2f);
                Until(() => Idle, 10f);
                int score = ScoreManager.Instance.totlaScore;
                Chess a = At(0, 0), b = At(1, 0);
                // (0,0) and (1,0) make no line, so the pieces swap back to their own cells and
                // positions, and no move, score or life is spent.
                Example.Program.Swap(0, 0, 1, 0);
                p.Run(1f);
                Assert.Same(a, At(0, 0));
                Assert.Same(b, At(1, 0));
                // localPosition equals the cell coordinates, one unit per cell.
                Assert.Equal(new Vector3(0, 0, 0), a.transform.localPosition);
                Assert.Equal(new Vector3(1, 0, 0), b.transform.localPosition);
                Assert.Equal("19", MovesLabel);
                Assert.Equal(score, ScoreManager.Instance.totlaScore);
                Assert.Equal(4, GameInfoManager.CreateInstance().lifeAmount);
            }
        }

        [Fact]
        public void FiveMovesLeftFlashesItsTipOnce()
        {
            using (var p = new Player())
            {
                BoardRulesTests.Play(p, 7);
                for (int i = 0; i < 5; i++)
                {
                    BoardRulesTests.MoveInTheCorner(p);
                }
                p.Run(2);
                Assert.Equal("5", GameController.Instance.m_GameUI.m_RemainMoves.text);
                var tip = GameController.Instance.m_GameUI.m_RemainTip;
                // PlayedClips records every clip played on the tip; in and out once each means
                // reaching 5 showed it only once.
                Assert.Equal(new[] { "ShowRemainStepTipAnim", "ShowRemainStepTipOutAnim" }, tip.GetComponent<Animation>().PlayedClips);
                // The tip is hidden again after its out animation.
                Assert.False(tip.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ClearedPiecesAreFilledFromAboveAndFromTheTopThenCascadesScoreDouble()
        {
            using (var p = new Player())
            {
                Play(p, Level1());
                // The pieces above the three cleared cells (4,3) to (4,5).
                Chess[] above = { At(4, 6), At(4, 7), At(4, 8) };
                // Every piece outside columns 3 and 4, in a fixed order, to check later that none
                // of them moved.
                Chess[] others = Enumerable.Range(0, 9).Where(x => x != 3 && x != 4).SelectMany(x => Enumerable.Range(0, 9).Select(y => At(x, y))).ToArray();

                Example.Program.Swap(3, 4, 4, 4);
                // The three pieces above fall three cells; three new ones enter the column.
                Until(() => At(4, 5) == above[2], 3f);
                Assert.Same(above[0], At(4, 3));
                Assert.Same(above[1], At(4, 4));
                // chessPosition is updated along with the grid.
                Assert.Equal(new Vector2(4, 3), above[0].chessPosition);
                // Rows 6 to 8 now hold new pieces, none of them the old three.
                for (int y = 6; y < 9; y++)
                {
                    Assert.NotNull(At(4, y));
                    Assert.DoesNotContain(At(4, y), above);
                }
                Assert.Equal(others, Enumerable.Range(0, 9).Where(x => x != 3 && x != 4).SelectMany(x => Enumerable.Range(0, 9).Select(y => At(x, y))).ToArray());

                // The green that fell to (4,3) lines up with (4,2) and (4,4): a second clear, worth
                // twice a first one.
                Until(() => ScoreManager.Instance.totlaScore > 60, 3f);
                // The cascade is worth 120, twice the first clear's 60, for 180 in all.
                Assert.Equal(60 + 120, ScoreManager.Instance.totlaScore);
                Until(() => Idle, 10f);
                Assert.Equal(0, Lines());
                // After the refill, 79 of the 81 cells hold a piece.
                Assert.Equal(79, Enumerable.Range(0, 81).Count(i => At(i % 9, i / 9) != null));
                Assert.Equal("19", MovesLabel);
            }
        }

        [Fact]
        public void AnIdleBoardHintsItsMoveAndABoardWithoutMovesIsReshuffled()
        {
            using (var p = new Player())
            {
                Play(p, Level1());
                p.Run(5f);
                // Five seconds idle is not yet enough for the hint; it is showing by 6.5 seconds.
                Assert.Equal(0f, At(3, 4).transform.localEulerAngles.z);
                p.Run(1.5f);
                // The only move's two pieces rock.
                Assert.NotEqual(0f, At(3, 4).transform.localEulerAngles.z);
                Assert.NotEqual(0f, At(4, 4).transform.localEulerAngles.z);
                // A piece outside the move stays still.
                Assert.Equal(0f, At(0, 0).transform.localEulerAngles.z);
            }
            using (var p = new Player())
            {
                // Every piece painted so that no swap makes a line, as the turn's end finds it.
                Play(p, Level1());
                int[] count = new int[5];
                // Colour is 1 + (x + 2y) mod 4; row neighbours differ by one step and column
                // neighbours by two, e.g. (0,0) gets 1, (1,0) gets 2 and (0,1) gets 3. count keeps
                // each colour's total.
                for (int i = 0; i < 81; i++)
                {
                    Chess c = At(i % 9, i / 9);
                    if (c != null)
                    {
                        c.chessColor = (ChessColor)(1 + (i % 9 + 2 * (i / 9)) % 4);
                        c.UpdateChess();
                        count[(int)c.chessColor]++;
                    }
                }
                // Confirms that the painted board has no move.
                Assert.True(ChessboardChecker.Instance.CheckNoMoreMove());
                // The check queued directly here shows the banner and reshuffles the board.
                TaskManager.Instance.AddTask(ChessboardChecker.Instance.CheckAvaiable());
                p.Run(0.5f);
                Assert.Contains("banner NoMoreMatch(Clone)", p.Command("show"));
                p.Run(1f);
                // Laid out anew with the same pieces: a move, and no line.
                Assert.False(ChessboardChecker.Instance.CheckNoMoreMove());
                Assert.Equal(0, Lines());
                for (int c = 1; c <= 4; c++)
                {
                    // The reshuffle only moves pieces, so each colour's count is unchanged.
                    Assert.Equal(count[c], Enumerable.Range(0, 81).Count(i => At(i % 9, i / 9) != null && At(i % 9, i / 9).chessColor == (ChessColor)c));
                }
                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
            }
        }

        [Fact]
        public void LevelThirtyOneHasNoMoveAfterItsOnlySwapSoTheBannerShowsAndItIsReshuffled()
        {
            using (Player p = Player.OnMap(30))
            {
                // Play is tapped straight from the start dialog, with no booster.
                p.Command("tap LevelStarBtn31");
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
                // Every piece laid out by the file; the one move makes three reds at the top of
                // column 8, and the drops there have no colour beside them.
                Assert.Equal("swap 8 5 8 6", p.Command("hint").Trim());
                p.Command("swap 8 5 8 6");
                // No move is left after it, so the banner shows and the board is reshuffled; hint
                // then finds a swap again.
                Assert.Contains("banner NoMoreMatch(Clone)", p.Command("show"));
                Assert.StartsWith("swap", p.Command("hint"));
                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
            }
        }

        [Fact]
        public void MeetingTheTargetsPlaysTheWinSequenceThenTheSettlement()
        {
            using (var p = new Player())
            {
                LevelInfo level = Level1();
                // Target lowered to 3 reds and moves to 3, so the first clear meets the target
                // with two moves left.
                level.gameInfo.target[0].targetNum = 3;
                level.gameInfo.moves = 3;
                Play(p, level);
                List<GameState> states = new List<GameState>();
                Example.Program.Swap(3, 4, 4, 4);
                // Records each distinct state in the order it is first seen, until the settlement
                // dialog shows, for up to 60 seconds.
                Until(() =>
                {
                    if (!states.Contains(GameController.Instance.GetGameState()))
                    {
                        states.Add(GameController.Instance.GetGameState());
                    }
                    return GameController.Instance.m_LevelSettlementUI.gameObject.activeSelf;
                }, 60f);
                Assert.Equal(new[] { GameState.InGame, GameState.GameComplete, GameState.GameCompleteElim, GameState.GameFinish }, states);
                Assert.True(Target("R").m_Fulfill.activeSelf);
                // The two moves left became line pieces, worth 3000 each.
                Assert.Equal("0", MovesLabel);
                int score = ScoreManager.Instance.totlaScore;
                // At least rather than exactly, since the line pieces' own clears can add more.
                Assert.True(score >= 180 + 2 * 3000);
                p.Run(1f);
                // A second later the settlement shows the final score.
                Assert.Equal(score.ToString(), GameController.Instance.m_LevelSettlementUI.m_ScoreText.text);
                Assert.Equal("Level 1", GameController.Instance.m_LevelSettlementUI.m_LevelText.text);
                // The score is saved as level 1's best, and level 1 as the highest passed.
                Assert.Equal(score, GameInfoManager.CreateInstance().GetLevelHighestScore(1));
                Assert.Equal(1, GameInfoManager.CreateInstance().highestPassedLevel);
            }
        }

        [Fact]
        public void StarsLightAsTheScorePassesEachThresholdAndTheSettlementShowsThem()
        {
            using (var p = new Player())
            {
                LevelInfo level = Level1();
                level.gameInfo.target[0].targetNum = 3;
                // One move only, so the swap wins the level with no moves left for the win
                // sequence.
                level.gameInfo.moves = 1;
                LevelStarInfo stars = LevelStarConfig.Instance.GetLevelStarInfo(1);
                stars.star1 = 100;
                stars.star2 = 150;
                stars.star3 = 100000;
                Play(p, level);
                GameUI ui = GameController.Instance.m_GameUI;
                Example.Program.Swap(3, 4, 4, 4);
                p.Run(0.1f);
                // 60: not yet a star.
                Assert.Equal(60, ScoreManager.Instance.totlaScore);
                Assert.Same(ui.m_StarNotSprite, ui.m_Star1.sprite);
                // The slider is score divided by the third star's threshold, here 60 / 100000,
                // compared to 5 decimal places.
                Assert.Equal(60f / 100000f, ui.mSlider.value, 5);

                // 180 after the cascade: two stars of three.
                Until(() => ScoreManager.Instance.totlaScore > 60, 3f);
                Assert.Equal(180, ScoreManager.Instance.totlaScore);
                Assert.Same(ui.m_StarGetSprite, ui.m_Star1.sprite);
                Assert.Same(ui.m_StarGetSprite, ui.m_Star2.sprite);
                Assert.Same(ui.m_StarNotSprite, ui.m_Star3.sprite);

                Until(() => GameController.Instance.m_LevelSettlementUI.gameObject.activeSelf, 60f);
                p.Run(1.5f);
                int score = ScoreManager.Instance.totlaScore;
                // Between the second and third star thresholds, 150 to 99999.
                Assert.InRange(score, 150, 99999);
                Assert.Equal(score / 100000f, ui.mSlider.value, 5);
                ScoreStarUI shown = GameController.Instance.m_LevelSettlementUI.m_ScoreStarUI;
                Assert.True(shown.m_LightStar1_anim.activeSelf);
                Assert.True(shown.m_LightStar2_anim.activeSelf);
                Assert.False(shown.m_LightStar3_anim.activeSelf);
                // Two stars saved for level 1.
                Assert.Equal(2, GameInfoManager.CreateInstance().GetLevelStars(1));
            }
        }

        [Fact]
        public void LevelOneIsPlayedFromTheStartToItsSettlement()
        {
            using (var p = new Player())
            {
                p.Run(2);
                // From a fresh start, the loading screen's PlayButton goes straight into level 1
                // in the Game scene.
                p.Command("tap LoadingConfig/PlayButton");
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                // show lists the game UI with 10 to collect and 20 moves.
                Assert.Contains("ui | Num: 10 | m_RemainMoves: 20", p.Command("show"));
                // The tutorial's move, then its closing hint.
                p.Command("swap 3 4 4 4");
                p.Command("wait 3");
                p.Command("tap UICamera/TeachCanvas/Tutorial/CanvasDialog/SkipButton");
                Assert.Equal("2", ArchiveManager.GetString("lv1TeachPassed"));
                // At most the 19 moves left, each being the hint's swap, stopping once the state
                // leaves InGame.
                for (int i = 0; i < 19 && GameController.Instance.GetGameState() == GameState.InGame; i++)
                {
                    p.Command(p.Command("hint").Trim());
                    p.Command("wait 3");
                }
                // Hints alone must meet level 1's target within its moves.
                Assert.Equal(GameState.GameComplete, GameController.Instance.GetGameState());
                p.Command("wait 60");
                string shown = p.Command("show");
                Assert.Contains("dialog LevelSettlementUI | m_LevelText: Level 1 | m_ScoreText: " + ScoreManager.Instance.totlaScore, shown);
                // show's listing then reports 0 coins and 5 lives.
                Assert.Contains("coins 0, lives 5", shown);
                p.Command("tap UICamera/GameCanvas/LevelSettlementUI/m_NextButtom");
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void SpecialDropsEnterTheirColumnEverySecondMoveAndAreCollectedAtTheExit()
        {
            using (var p = new Player())
            {
                // Level 1 collecting three ducks: one may enter column 4 every second move, and
                // (4,0) is the exit that collects them.
                LevelInfo level = Level1();
                level.gameInfo.target[0].targetName = "Duck";
                level.gameInfo.target[0].targetNum = 3;
                level.gameInfo.mapArray[4, 0].gridFunctionDic[GridFunctionType.Exit] = new GridFuncInfo { functionType = GridFunctionType.Exit };
                level.gameInfo.regenerateChessConfig = new RegenerateChessConfig
                {
                    moves = 2, maxDropNum = 1, totalDropNum = 3, specialColumnList = new List<int> { 4 },
                    chessInfo = new ChessInfo { type = ChessType.Duck },
                };
                Play(p, level);
                // Cell indices of every Duck, i = x + 9y, so i % 9 is the column.
                Func<int[]> ducks = () => Enumerable.Range(0, 81).Where(i => At(i % 9, i / 9) != null && At(i % 9, i / 9).chessType == ChessType.Duck).ToArray();
                for (int move = 1; move <= 19 && GameController.Instance.GetGameState() == GameState.InGame; move++)
                {
                    p.Command(p.Command("hint").Trim());
                    // Waits for the board to settle or the level to end, up to 20 seconds per
                    // move.
                    Until(() => Idle || GameController.Instance.GetGameState() != GameState.InGame, 20f);
                    Assert.Equal((20 - move).ToString(), MovesLabel);
                    // No duck on the board after the first move.
                    Assert.True(move > 1 || ducks().Length == 0);
                    // Ducks are only ever in column 4.
                    Assert.All(ducks(), i => Assert.Equal(4, i % 9));
                }
                // The third duck collected wins the level.
                Assert.Equal(GameState.GameComplete, GameController.Instance.GetGameState());
                // The target's fulfilled mark may appear a little after the state changes.
                Until(() => Target("Duck").m_Fulfill.activeSelf, 2f);
            }
        }
    }
}
