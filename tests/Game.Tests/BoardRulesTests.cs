// Board rules on scene "Game": which shapes make which special piece, what each combination
// clears, how each obstacle takes a hit, what changes after each move, and the boss. Boards are painted through the pieces' own fields, then played with typed swaps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    public class BoardRulesTests
    {
        /// <summary>
        /// Scene "Game" on level n, as the level-start dialog leaves it, run until play starts.
        /// </summary>
        internal static void Play(Player p, int level)
        {
            GameData.Instance.currentLevelInfo = LevelConfig.Instance.GetLevelInfo(level);
            SceneManager.LoadScene("Game");
            p.Run(4);
            Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
        }

        internal static Chess At(int x, int y)
        {
            return ChessManager.Instance.gridChess[x, y];
        }

        internal static ZalvoRo.Grid Cell(int x, int y)
        {
            return GridManager.Instance.gridCells[x, y];
        }

        /// <summary>
        /// Paints every movable plain piece in a pattern with no line of three (Y G O P), then the
        /// given cells: "x,y=C" with C a colour letter, or a colour letter followed by - | * for a
        /// row, column or TNT piece, or @ for a universal piece.
        /// </summary>
        internal static void Paint(params string[] cells)
        {
            ChessColor[] filler = { ChessColor.Yellow, ChessColor.Green, ChessColor.Orange, ChessColor.Purple };
            foreach (Chess c in Pieces((x, y) => At(x, y).chessType == ChessType.Normal))
            {
                Set(c, filler[((int)c.chessPosition.x + 2 * (int)c.chessPosition.y) % 4], ChessEffect.Normal);
            }
            foreach (string cell in cells)
            {
                string[] part = cell.Split(',', '=');
                string code = part[2];
                Set(At(int.Parse(part[0]), int.Parse(part[1])),
                    code == "@" ? ChessColor.Invalid : LevelManager.GetChessColor(code.Substring(0, 1)),
                    code == "@" ? ChessEffect.Universal : code.Length == 1 ? ChessEffect.Normal
                    : code[1] == '-' ? ChessEffect.RowElim : code[1] == '|' ? ChessEffect.ColumnElim : ChessEffect.TNT);
            }
        }

        static void Set(Chess c, ChessColor color, ChessEffect effect)
        {
            c.chessColor = color;
            c.chessEffect = effect;
            c.UpdateChess();
        }

        /// <summary>
        /// Waits until the board is idle again after a move.
        /// </summary>
        internal static void Settle(Player p)
        {
            for (int i = 0; i < 20 && (GameController.Instance.InProcessing || GameController.Instance.haveNewDrop); i++)
            {
                p.Run(1);
            }
        }

        static List<Chess> Pieces(System.Func<int, int, bool> pick)
        {
            return (from x in Enumerable.Range(0, 9) from y in Enumerable.Range(0, 9)
                    where At(x, y) != null && pick(x, y) select At(x, y)).ToList();
        }

        internal static string Remaining(string target)
        {
            return CommonUtil.GetTargetItemDic()[target].m_TargetRemainNum.text;
        }

        internal static string MovesLeft()
        {
            return GameController.Instance.m_GameUI.m_RemainMoves.text;
        }

        [Fact]
        public void FourInAColumnMakesTheSwappedPieceARowPiece()
        {
            using (var p = new Player())
            {
                Play(p, 28);
                Paint("4,1=R", "4,2=R", "4,3=R", "3,0=R");
                Chess moved = At(3, 0);
                Chess[] column = { At(4, 1), At(4, 2), At(4, 3) };

                p.Command("swap 3 0 4 0");

                Assert.False(moved == null);
                Assert.Equal(ChessEffect.RowElim, moved.chessEffect);
                Assert.Equal(ChessColor.Red, moved.chessColor);
                Assert.Equal(new Vector2(4, 0), moved.chessPosition);
                Assert.All(column, c => Assert.True(c == null));
                Assert.Equal("49", MovesLeft());
            }
        }

        [Fact]
        public void ShapesMakeTheirSpecialPieces()
        {
            using (var p = new Player())
            {
                Play(p, 28);
                // Swap, cells painted red, the swapped piece's effect and colour afterwards.
                var cases = new[]
                {
                    ("swap 2 0 2 1", new[] { "0,1=R", "1,1=R", "3,1=R", "2,0=R" }, ChessEffect.ColumnElim, ChessColor.Red),
                    ("swap 4 1 5 1", new[] { "5,2=R", "5,3=R", "6,1=R", "7,1=R", "4,1=R" }, ChessEffect.TNT, ChessColor.Red),
                    ("swap 2 6 2 5", new[] { "1,5=R", "3,5=R", "2,4=R", "2,3=R", "2,6=R" }, ChessEffect.TNT, ChessColor.Red),
                    ("swap 2 8 2 7", new[] { "0,7=R", "1,7=R", "3,7=R", "4,7=R", "2,8=R" }, ChessEffect.Universal, ChessColor.Invalid),
                    ("swap 4 8 4 7", new[] { "4,4=R", "4,5=R", "4,6=R", "4,3=R", "4,8=R" }, ChessEffect.Universal, ChessColor.Invalid),
                };
                foreach (var (swap, cells, effect, color) in cases)
                {
                    Paint(cells);
                    string[] w = swap.Split(' ');
                    Chess moved = At(int.Parse(w[1]), int.Parse(w[2]));
                    p.Command(swap);
                    Assert.False(moved == null, swap);
                    Assert.Equal(effect, moved.chessEffect);
                    Assert.Equal(color, moved.chessColor);
                    Settle(p);
                }

                // Three in a line clears all three and leaves no special piece.
                Paint("6,7=R", "7,7=R", "8,6=R");
                Chess third = At(8, 6);
                p.Command("swap 8 6 8 7");
                Assert.True(third == null);
                Assert.DoesNotContain(Pieces((x, y) => true), c => c.chessEffect != ChessEffect.Normal);
            }
        }

        [Fact]
        public void CombinationsClearTheirAreas()
        {
            using (var p = new Player())
            {
                Play(p, 28);
                // Swap, painted cells, the cells it clears (x, y), cells it leaves.
                var cases = new (string, string[], System.Func<int, int, bool>, (int, int)[])[]
                {
                    // A universal piece and a blue one: every blue piece.
                    ("swap 4 4 4 5", new[] { "4,4=@", "4,5=B", "0,0=B", "8,8=B", "0,8=B", "6,2=B" },
                        (x, y) => new[] { (4, 4), (4, 5), (0, 0), (8, 8), (0, 8), (6, 2) }.Contains((x, y)),
                        new[] { (1, 1), (7, 7) }),
                    // Two TNT: the 5x5 block around the cell swapped into.
                    ("swap 4 4 4 5", new[] { "4,4=R*", "4,5=B*" }, (x, y) => x >= 2 && x <= 6 && y >= 3 && y <= 7,
                        new[] { (1, 5), (7, 5), (4, 2), (4, 8) }),
                    // Two line pieces: the row and the column through the cell swapped into.
                    ("swap 2 2 3 2", new[] { "2,2=R-", "3,2=B|" }, (x, y) => y == 2 || x == 3,
                        new[] { (2, 3), (4, 3), (2, 1) }),
                    // A line piece and a TNT: three rows and three columns.
                    ("swap 2 2 3 2", new[] { "2,2=R-", "3,2=B*" }, (x, y) => (y >= 1 && y <= 3) || (x >= 2 && x <= 4),
                        new[] { (0, 5), (5, 5), (8, 0) }),
                    // Two universal pieces: the whole board.
                    ("swap 4 4 4 5", new[] { "4,4=@", "4,5=@" }, (x, y) => true, new (int, int)[0]),
                };
                foreach (var (swap, cells, cleared, kept) in cases)
                {
                    Paint(cells);
                    List<Chess> gone = Pieces(cleared);
                    List<Chess> stay = kept.Select(k => At(k.Item1, k.Item2)).ToList();
                    p.Command(swap);
                    p.Run(2);
                    Assert.All(gone, c => Assert.True(c == null, swap + " leaves " + (c == null ? "" : c.name)));
                    Assert.All(stay, c => Assert.False(c == null, swap + " clears a piece outside"));
                    Settle(p);
                }
            }
        }

        [Fact]
        public void CreamLosesALayerToEachMatchBesideIt()
        {
            using (var p = new Player())
            {
                Play(p, 25);
                // (1,4) holds double cream; a match of three in the row above it.
                Assert.Equal(GridObstacleType.DoubleCream, Cell(1, 4).gridObstacleType);
                Paint("0,5=R", "1,5=R", "2,6=R");
                p.Command("swap 2 6 2 5");
                Assert.Contains("\n4      .     6     .     6     .   666     .  6666     .\n", p.Command("show"));
                Assert.Equal("7", Remaining("Cream"));
                Settle(p);

                Paint("0,5=R", "1,5=R", "2,6=R");
                p.Command("swap 2 6 2 5");
                Settle(p);
                Assert.Equal(GridObstacleType.Normal, Cell(1, 4).gridObstacleType);
                Assert.Equal("6", Remaining("Cream"));
            }
        }

        [Fact]
        public void EachObstacleTakesOneLayerPerHit()
        {
            using (var p = new Player())
            {
                // Cream and fireflies: each hit takes one layer; only the last counts.
                foreach (var (level, x, y, layers, target, left) in new[]
                {
                    (25, 5, 2, new[] { GridObstacleType.QuadrupleCream, GridObstacleType.TripleCream, GridObstacleType.DoubleCream, GridObstacleType.Cream, GridObstacleType.Normal }, "Cream", "6"),
                    (9, 7, 3, new[] { GridObstacleType.TripleFireFly, GridObstacleType.DoubleFireFly, GridObstacleType.FireFly, GridObstacleType.Normal }, "FireFly", "4"),
                })
                {
                    Play(p, level);
                    foreach (GridObstacleType layer in layers)
                    {
                        Assert.True(Cell(x, y).GridObstacleElim());
                        Assert.Equal(layer, Cell(x, y).gridObstacleType);
                    }
                    p.Run(2);
                    Assert.True(Cell(x, y).hasChess);
                    Assert.Equal(left, Remaining(target));
                }

                // Fence and paper: one hit frees the piece they hold, which stays. (The paper's
                // number on screen does not change: nothing calls UpdateTargetUi for it.)
                Play(p, 26);
                foreach (int x in new[] { 2, 5 })
                {
                    Chess held = At(x, 3);
                    Assert.True(held.isUnderGridObstacle);
                    Assert.False(Cell(x, 3).chessCanMove);
                    Assert.True(Cell(x, 3).GridObstacleElim());
                    p.Run(2);
                    Assert.Equal(GridObstacleType.Normal, Cell(x, 3).gridObstacleType);
                    Assert.True(held == At(x, 3));
                    Assert.False(held.isUnderGridObstacle);
                    Assert.True(Cell(x, 3).chessCanMove);
                }
                Assert.Equal("3", Remaining("Fence"));

                // Ice: each cleared piece on it takes one layer; only the last counts.
                Play(p, 11);
                ZalvoRo.Grid ice = Cell(3, 0);
                ice.ChessDestroy();
                Assert.Equal(GridType.Ice, ice.gridType);
                ice.ChessDestroy();
                p.Run(2);
                Assert.Equal(GridType.Normal, ice.gridType);
                Assert.Equal("8", Remaining("Ice"));

                // Monsters: a calm one lets its piece go; a splitting one turns into an angry
                // monster that takes no hit until it calms down.
                Play(p, 21);
                Chess caught = At(2, 4);
                Assert.True(Cell(2, 4).GridObstacleElim());
                Assert.Equal(GridObstacleType.Normal, Cell(2, 4).gridObstacleType);
                Assert.False(caught.isUnderGridObstacle);
                ZalvoRo.Grid splitter = Cell(6, 4);
                Assert.True(splitter.GridObstacleElim());
                Assert.Equal(GridObstacleType.Monster, splitter.gridObstacleType);
                Assert.True(splitter.isAngry);
                Assert.False(splitter.GridObstacleElim());
                Assert.Equal(GridObstacleType.Monster, splitter.gridObstacleType);

                // Pies: a slice empties; a group whose slices are all empty clears the board
                // around it, cakes included.
                Play(p, 10);
                Assert.True(Cell(5, 4).GridObstacleElim());
                Assert.Equal(GridObstacleType.PaiSlice, Cell(5, 4).gridObstacleType);
                Assert.True(Cell(2, 4).GridObstacleElim());
                Assert.Equal(GridObstacleType.EmptyPai, Cell(2, 4).gridObstacleType);
                Chess cake = At(1, 6);
                Chess plain = At(0, 0);
                Assert.True(Cell(3, 4).GridObstacleElim());
                p.Run(3);
                Assert.Equal(GridObstacleType.Normal, Cell(2, 4).gridObstacleType);
                Assert.Equal(GridObstacleType.Normal, Cell(3, 4).gridObstacleType);
                Assert.Equal(GridObstacleType.PaiSlice, Cell(5, 4).gridObstacleType);
                Assert.True(cake == null);
                Assert.True(plain == null);

                // A secret box of value 1 (only the last change allowed) opens into pectin.
                Play(p, 14);
                Chess box = At(2, 4);
                string color = box.chessColor.ToString().Substring(0, 1);
                Paint("3,4=" + color, "4,5=" + color, "1,4=O");
                p.Command("swap 4 5 4 4");
                Assert.True(box == null);
                Assert.Equal(GridObstacleType.Pectin, Cell(2, 4).gridObstacleType);
                Assert.False(Cell(2, 4).hasChess);
            }
        }

        /// <summary>
        /// A plain three in the top-right corner: only the three cleared cells refill.
        /// </summary>
        internal static void MoveInTheCorner(Player p)
        {
            Paint("6,8=R", "7,8=R", "8,7=R");
            p.Command("swap 8 7 8 8");
            Settle(p);
        }

        [Fact]
        public void TimerBombCountsDownEachMoveThenTimeRunsOut()
        {
            using (var p = new Player())
            {
                Play(p, 13);
                Chess timer = At(4, 4);
                Assert.Equal(ChessType.Timer, timer.chessType);
                timer.chessColor = ChessColor.Blue;
                timer.UpdateChess();
                Assert.Equal(3, timer.RetrieveRemainTime());
                for (int left = 2; left >= 0; left--)
                {
                    MoveInTheCorner(p);
                    Assert.Contains("piece 4 4 Timer Blue " + left + "\n", p.Command("show"));
                }
                p.Run(2);
                Assert.Equal(GameState.OutOfTime, GameController.Instance.GetGameState());
                LevelGameOverTipUI tip = GameController.Instance.m_LevelGameOverTipUI;
                Assert.True(tip.gameObject.activeInHierarchy);
                Assert.Equal("Out of time", tip.m_Title.text);
            }
        }

        [Fact]
        public void BoardChangesAfterEachMove()
        {
            using (var p = new Player())
            {
                // Gingerbread climbs one cell.
                Play(p, 12);
                Chess ginger = At(2, 0);
                Assert.Equal(ChessType.Gingerbread, ginger.chessType);
                Paint("4,0=R", "5,0=R", "6,1=R");
                p.Command("swap 6 1 6 0");
                Settle(p);
                Assert.Equal(new Vector2(2, 1), ginger.chessPosition);

                // A discolour piece takes another colour.
                Play(p, 14);
                Chess discolor = At(4, 6);
                ChessColor before = discolor.chessColor;
                MoveInTheCorner(p);
                Assert.NotEqual(before, discolor.chessColor);

                // A belt ring moves each piece to the cell of the index before; a rotating
                // conveyor turns its pieces to the cell of the index after.
                (int, int)[] ring = { (3, 3), (4, 3), (4, 4), (3, 4) };
                foreach (var (level, step) in new[] { (18, 3), (19, 1) })
                {
                    Play(p, level);
                    Paint();
                    Chess[] pieces = ring.Select(c => At(c.Item1, c.Item2)).ToArray();
                    MoveInTheCorner(p);
                    for (int i = 0; i < 4; i++)
                    {
                        (int x, int y) = ring[(i + step) % 4];
                        Assert.True(pieces[i] == At(x, y), "level " + level + ", piece " + i);
                        Assert.Equal(new Vector2(x, y), pieces[i].chessPosition);
                    }
                }

                // Pectin not hit during a move spreads to one more cell.
                Play(p, 8);
                int pectin = GridManager.Instance.GetCurrentPectinNum();
                MoveInTheCorner(p);
                Assert.Equal(pectin + 1, GridManager.Instance.GetCurrentPectinNum());

                // A monster moves to a neighbouring cell.
                Play(p, 21);
                MoveInTheCorner(p);
                Assert.NotEqual(GridObstacleType.Monster, Cell(2, 4).gridObstacleType);
                Assert.Equal(3, Pieces((x, y) => Cell(x, y).gridObstacleType == GridObstacleType.Monster
                    || Cell(x, y).gridObstacleType == GridObstacleType.MonsterSplitDouble).Count);
            }
        }

        [Fact]
        public void BossLosesHealthToEachRedAndFallsAtTheTenth()
        {
            using (var p = new Player())
            {
                Play(p, 16);
                BossUI boss = GridManager.Instance.bossUI;
                Assert.Equal("100%", boss.m_ProgressText.text);
                Paint("0,0=R", "1,0=R", "2,1=R");
                p.Command("swap 2 1 2 0");
                Assert.Contains("boss | Text: 70%\n", p.Command("show"));
                Settle(p);
                Assert.Same(SoundControl.Instance.hit_boss, SoundControl.Instance.mAudiosource3.LastPlayed);

                // Eight more reds, scattered, and a universal piece beside one of them.
                Paint("0,2=R", "2,2=R", "4,2=R", "6,2=R", "0,4=R", "2,4=R", "4,4=R", "6,4=R", "5,2=@");
                int score = ScoreManager.Instance.totlaScore;
                p.Command("swap 5 2 4 2");
                p.Run(2);
                Assert.Equal("0%", boss.m_ProgressText.text);
                Assert.True(ScoreManager.Instance.totlaScore >= score + 10000);
                p.Run(15);
                Assert.True(GameController.Instance.m_LevelSettlementUI.gameObject.activeInHierarchy);
            }
        }
    }
}
