/*
 * Drives the game through a Player harness in xUnit facts about what happens around a level rather
 * than on its board: the level-start dialog and its boosters, buying a booster with coins, the
 * video offer after a failure, quitting from the menu or the map, and the tutorials. Most facts
 * start from Player.OnMap with archive key and value pairs. They open a level with a tap command,
 * then go through Play, which taps the chosen boosters and Play and waits until the game is
 * InGame. Move spends one turn with the game's own hint, so no fact needs to know the board.
 * Effects and Tools read the board's special pieces and the booster stock, which the assertions
 * compare before and after a move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // In-level props, start boosters, the level-start dialog, the video offer, quitting and the
    // tutorials.
    public class ExtrasTests
    {
        // Plays the level whose start dialog is open: the boosters, Play, the targets' overlay.
        static void Play(Player p, params string[] boosters)
        {
            // Each name is tapped as a child of the open start dialog, so every booster is chosen
            // before PlayButton; an empty list plays with none.
            foreach (string booster in boosters)
            {
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/" + booster);
            }
            p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
            // Three seconds of game time let the scene load and the targets' overlay pass before
            // the state is checked.
            p.Run(3f);
            Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
        }

        // The swap the game's own move finder offers, then the board settles.
        static void Move(Player p)
        {
            // The hint command answers with a command line; Trim drops surrounding whitespace so
            // the reply can be sent back unchanged as the next command.
            string hint = p.Command("hint").Trim();
            // A reply not starting with swap means the finder gave no move, and the fact fails
            // here rather than sending some other command.
            Assert.StartsWith("swap", hint);
            p.Command(hint);
            // Waiting lets clears, drops and refills finish, so the next read of the board or of
            // the stock sees the settled turn.
            p.Run(3f);
        }

        static int Effects(ChessEffect effect)
        {
            // gridChess is a two-dimensional array, so Cast flattens it; empty cells are null and
            // skipped, and only pieces with the given effect are counted.
            return ChessManager.Instance.gridChess.Cast<Chess>().Count(c => c != null && c.chessEffect == effect);
        }

        static int Tools(PropsEffectType type)
        {
            // The stock read here is the same count the start dialog shows and that a buy or a
            // spent booster changes.
            return PropsConfig.Instance.GetPropsInfo(type).propsNum;
        }

        [Fact]
        public void LevelStartDialogStartsTheLevelWithTheChosenBooster()
        {
            // The archive pair sets 6ToolAmount to 2, which the dialog then shows as the TNT
            // stock.
            using (Player p = Player.OnMap(10, "6ToolAmount", "2"))
            {
                p.Command("tap LevelStarBtn1");
                LevelTaskTipUI dialog = Player.Showing<LevelTaskTipUI>();
                Assert.Equal("Level 1", dialog.m_LevelText.text);
                Assert.Equal("2", dialog.m_TNTProps.m_propsNumText.text);
                // Closing and reopening checks that the same dialog object comes back, still
                // showing level 1.
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/CloseButton");
                Assert.Null(Player.Showing<LevelTaskTipUI>());
                p.Command("tap LevelStarBtn1");
                Assert.Equal("Level 1", dialog.m_LevelText.text);

                Play(p, "TNT");
                Assert.Equal(1, Effects(ChessEffect.TNT));
                // Choosing TNT puts one TNT piece on the board, but the stock stays at 2 until a
                // move is made.
                Assert.Equal(2, Tools(PropsEffectType.TNT));

                Move(p);
                // The first move spends the chosen booster: stock 2 becomes 1.
                Assert.Equal(1, Tools(PropsEffectType.TNT));
            }
        }

        [Fact]
        public void BoosterWithoutStockIsBoughtWithCoinsAndChosen()
        {
            using (Player p = Player.OnMap(10))
            {
                // 100 coins so the buy below can be paid; the later check of 40 means the three
                // TNT cost 60.
                GameInfoManager.CreateInstance().AddCoins(100);
                p.Command("tap LevelStarBtn1");
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/TNT");
                // Tapping a booster with no stock replaces the start dialog with the buy dialog
                // instead of selecting the booster.
                Assert.Null(Player.Showing<LevelTaskTipUI>());
                LevelUI.BuyPropsTipUI buy = Player.Showing<LevelUI.BuyPropsTipUI>();
                Assert.Equal("Bomb Fruit", buy.m_Title.text);
                Assert.Equal("x3", buy.m_PropsNum.text);

                // Closed: back to the start dialog with nothing bought.
                p.Command("tap CommonTipUI/BuyPropsTipUI/CloseButton");
                Assert.NotNull(Player.Showing<LevelTaskTipUI>());
                // The stock stays at 0 because the buy dialog was dismissed.
                Assert.Equal(0, Tools(PropsEffectType.TNT));

                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/TNT");
                p.Command("tap CommonTipUI/BuyPropsTipUI/BuyButton");
                // 100 - 40 = 60 coins for the three the buy dialog offered as x3.
                Assert.Equal(40, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal(3, Tools(PropsEffectType.TNT));
                LevelTaskTipUI dialog = Player.Showing<LevelTaskTipUI>();
                // A bought booster comes back already selected in the start dialog, with no second
                // tap.
                Assert.True(dialog.m_TNTProps.m_SelectObj.activeSelf);

                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
                // The scene switches at once on Play; the TNT piece is on the board only after the
                // run below.
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                p.Run(3f);
                Assert.Equal(1, Effects(ChessEffect.TNT));
            }
        }

        [Fact]
        public void StartBoostersAndRewardsGoOnTheBoardOnlyChosenOnesAreSpent()
        {
            // Keys 2ToolAmount and 6ToolAmount give one AddMoves and one TNT, the two names Play
            // taps below.
            using (Player p = Player.OnMap(10, "2ToolAmount", "1", "6ToolAmount", "1"))
            {
                // A reward left from before is not the win streak's: Play drops it.
                GameData.Instance.rewardPropsList = new List<PropsInfo> { PropsConfig.Instance.GetPropsInfo(PropsEffectType.Add3Moves) };
                p.Command("tap LevelStarBtn1");
                Play(p, "AddMoves", "TNT");
                // Extra time after InGame so the start boosters are in place before the board and
                // the label are read.
                p.Run(2f);

                Assert.Equal(1, Effects(ChessEffect.TNT));
                // 25 is level 1's 20 moves plus 5 from AddMoves; the leftover Add3Moves would have
                // made it 28, so its absence shows that reward was dropped.
                Assert.Equal("25", GameController.Instance.m_GameUI.m_RemainMoves.text);
                Move(p);
                // Both chosen boosters are spent only once the first move is made.
                Assert.Equal(0, Tools(PropsEffectType.AddMoves));
                Assert.Equal(0, Tools(PropsEffectType.TNT));
                // One move spent: 25 to 24.
                Assert.Equal("24", GameController.Instance.m_GameUI.m_RemainMoves.text);
            }
        }

        // Level 1 played and failed once this session (as its failure dialog counts it), then
        // started again.
        static Player ReplayAfterAFailure()
        {
            Player p = Player.OnMap(10);
            p.Command("tap LevelStarBtn1");
            Play(p);
            // WhichLevelFail records a failure on level 1 directly, without playing the level out,
            // so the next start of the same level is a replay after a failure.
            GameInfoManager.CreateInstance().WhichLevelFail(1);
            // Reloading the Game scene for the same current level is what brings up the video
            // offer at start.
            GameData.Instance.LoadSence(SenceType.Game);
            p.Run(3f);
            return p;
        }

        [Fact]
        public void VideoOfferAfterAFailureGivesStartingBoosters()
        {
            using (Player p = ReplayAfterAFailure())
            {
                Assert.NotNull(Player.Showing<FailWatchVideoUI>());
                // The offer holds the level in Ready; play begins only once the dialog is
                // answered.
                Assert.Equal(GameState.Ready, GameController.Instance.GetGameState());

                p.Command("tap CommonTipUI/CommonCanvas/FailWatchVideoUI/Dialog/ClaimButton");
                p.Run(2f);

                Assert.Null(Player.Showing<FailWatchVideoUI>());
                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
                List<PropsInfo> rewards = GameData.Instance.rewardPropsList;
                Assert.NotEmpty(rewards);
                // Expected moves start at level 1's 20 and add 5 per AddMoves and 3 per Add3Moves
                // reward; for example, AddMoves and TNT rewards give 25.
                int moves = 20 + rewards.Sum(r => r.effectType == PropsEffectType.AddMoves ? 5 : r.effectType == PropsEffectType.Add3Moves ? 3 : 0);
                // Each reward that is not a move reward should be one special piece, so pieces
                // with any effect other than Normal are counted against those rewards.
                int pieces = ChessManager.Instance.gridChess.Cast<Chess>().Count(c => c != null && c.chessEffect != ChessEffect.Normal);
                Assert.Equal(moves.ToString(), GameController.Instance.m_GameUI.m_RemainMoves.text);
                Assert.Equal(rewards.Count(r => r.effectType != PropsEffectType.AddMoves && r.effectType != PropsEffectType.Add3Moves), pieces);
            }
        }

        [Fact]
        public void VideoOfferLineClearOfTheRowKindPutsARowClearOnTheBoard()
        {
            // A seed whose draws give result 3 (a line clear and a TNT) with fourElim true, the
            // row clear (横消).
            int seed = 0;
            // Seeds are tried from 1 upward until the first Range(1, 7) draw is 3 and the next
            // Range(0, 2) draw is 1; the integer upper bounds are exclusive, so these are draws
            // from 1 to 6 and from 0 to 1.
            do
            {
                UnityEngine.Random.InitState(++seed);
            }
            while (UnityEngine.Random.Range(1, 7) != 3 || UnityEngine.Random.Range(0, 2) != 1);
            using (Player p = ReplayAfterAFailure())
            {
                // Reseeding just before the claim makes the offer's draws repeat the pair found
                // above, whatever the replayed level drew from the generator in between.
                UnityEngine.Random.InitState(seed);
                p.Command("tap CommonTipUI/CommonCanvas/FailWatchVideoUI/Dialog/ClaimButton");
                p.Run(2f);

                // Only a row clear, no column clear, plus one TNT.
                Assert.Equal(1, Effects(ChessEffect.RowElim));
                Assert.Equal(0, Effects(ChessEffect.ColumnElim));
                Assert.Equal(1, Effects(ChessEffect.TNT));
            }
        }

        [Fact]
        public void ClosingTheVideoOfferStartsPlainly()
        {
            using (Player p = ReplayAfterAFailure())
            {
                // Close starts the level with no reward.
                p.Command("tap CommonTipUI/CommonCanvas/FailWatchVideoUI/Dialog/CloseButton");

                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
                // Level 1's own 20 moves, with nothing added.
                Assert.Equal("20", GameController.Instance.m_GameUI.m_RemainMoves.text);
                // The reward list may be null or empty; either one means no reward is pending.
                Assert.True(GameData.Instance.rewardPropsList == null || GameData.Instance.rewardPropsList.Count == 0);
            }
        }

        [Fact]
        public void QuittingALevelAfterAMoveKeepsTheLifeSpentBeforeCostsNothing()
        {
            using (Player p = Player.OnMap(10))
            {
                p.Command("tap LevelStarBtn1");
                Play(p);
                // The menu's quit item: no move yet, so straight back to the map.
                p.Command("tap UICamera/GameCanvas/Menu/MenuButton");
                p.Command("tap UICamera/GameCanvas/Menu/MenuBg/MenuItems/FeedbackButton");
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
                // Still 5 lives: leaving before any move costs no life.
                Assert.Equal(5, GameInfoManager.CreateInstance().lifeAmount);

                p.Command("tap LevelStarBtn1");
                Play(p);
                Move(p);
                // The first move takes the life, 5 to 4, before the level ends.
                Assert.Equal(4, GameInfoManager.CreateInstance().lifeAmount);
                p.Command("tap UICamera/GameCanvas/Menu/MenuButton");
                p.Command("tap UICamera/GameCanvas/Menu/MenuBg/MenuItems/FeedbackButton");
                QuitGameTipUI quit = Player.Showing<QuitGameTipUI>();
                // After a move, the quit dialog shows the broken-heart mark on its quit button.
                Assert.True(quit.m_QuitBtnHeartBreak.gameObject.activeSelf);
                p.Command("tap UICamera/GameCanvas/QuitGameTipUI/m_QuitButton");

                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
                // Still 4: quitting takes no second life on top of the one already spent.
                Assert.Equal(4, GameInfoManager.CreateInstance().lifeAmount);
            }
        }

        // Level 1 from the map, one move, then the menu's quit item.
        static Player QuitDialogAfterAMove()
        {
            Player p = Player.OnMap(10);
            p.Command("tap LevelStarBtn1");
            Play(p);
            Move(p);
            // Leaves the quit dialog open with one life already spent on the move.
            p.Command("tap UICamera/GameCanvas/Menu/MenuButton");
            p.Command("tap UICamera/GameCanvas/Menu/MenuBg/MenuItems/FeedbackButton");
            return p;
        }

        [Fact]
        public void QuitDialogOpenedAgainQuitsTheLevelOnce()
        {
            using (Player p = QuitDialogAfterAMove())
            {
                // The dialog is closed and opened again before quitting, so a second opening must
                // not log a second quit.
                p.Command("tap UICamera/GameCanvas/QuitGameTipUI/m_CloseButton");
                Assert.Null(Player.Showing<QuitGameTipUI>());
                p.Command("tap UICamera/GameCanvas/Menu/MenuButton");
                p.Command("tap UICamera/GameCanvas/Menu/MenuBg/MenuItems/FeedbackButton");
                p.Command("tap UICamera/GameCanvas/QuitGameTipUI/m_QuitButton");

                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
                // One quit from the menu is logged (event 11).
                Assert.Single(EventItemUtil.GetInstance().GetEventItemInfoFromLocal().eventList, e => e.category == "11");
            }
        }

        [Fact]
        public void ReplayFromTheQuitDialogWaitsBehindTheStartDialogUntilPlay()
        {
            using (Player p = QuitDialogAfterAMove())
            {
                // Replay reloads the level and opens the start dialog over it.
                p.Command("tap UICamera/GameCanvas/QuitGameTipUI/m_ReplayButton");
                p.Run(3f);

                // None rather than Ready or InGame: the overlay and play begin only once Play is
                // tapped, which Play below does and checks.
                Assert.Equal(GameState.None, GameController.Instance.GetGameState());
                Play(p);
            }
        }

        [Fact]
        public void BackOnTheMapAsksBeforeLeaving()
        {
            using (Player p = Player.OnMap(10))
            {
                // Escape on the map opens the exit confirmation, which is a QuitGameTipUI whose
                // replay button is labelled Keep playing.
                Input.PressKey(KeyCode.Escape);
                p.Run(1f);
                QuitGameTipUI exit = Player.Showing<QuitGameTipUI>();
                Assert.Equal("Keep playing", exit.m_ReplayButton.GetComponentInChildren<Text>().text);
                // The map's version shows the dialog text and hides the remark.
                Assert.True(exit.m_DialogText.gameObject.activeSelf);
                Assert.False(exit.m_Remark.gameObject.activeSelf);

                // On the map the dialog sits under ExitConfirmTipUI; its replay button only closes
                // it, and the map stays.
                p.Command("tap CommonTipUI/ExitConfirmTipUI/Background/ReplayButton");
                Assert.Null(Player.Showing<QuitGameTipUI>());
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void BombUnlockLevelTeachesTheBoosterWithThreeFree()
        {
            using (Player p = Player.OnMap(8))
            {
                p.Command("tap LevelStarBtn9");
                LevelTaskTipUI dialog = Player.Showing<LevelTaskTipUI>();
                // Opening level 9 grants three TNT before any buy, and the teaching dialog shows
                // over the start dialog.
                Assert.Equal(3, Tools(PropsEffectType.TNT));
                Assert.True(TeachPropsManager.Instance.mDialogObj.gameObject.activeSelf);
                Assert.Equal("Is it hard? Start with a Bomb Fruit on your board", TeachPropsManager.Instance.mDialogObj.TeachText.text);

                // Neither Close nor Play work until the booster is chosen.
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/CloseButton");
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
                // The same dialog object and still the map: both taps were ignored.
                Assert.Same(dialog, Player.Showing<LevelTaskTipUI>());
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);

                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/TNT");
                // Choosing the booster hides the teaching dialog and lets Play through.
                Assert.False(TeachPropsManager.Instance.mDialogObj.gameObject.activeSelf);
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                // Both TNT_HasTeach flags are set to 2 once the level starts, the same value the
                // tutorial flags use for passed.
                Assert.Equal("2", ArchiveManager.GetString("TNT_HasTeach"));
                Assert.Equal("2", ArchiveManager.GetString("TNT_HasTeach_GiveCoin"));
            }
        }

        [Fact]
        public void StartDialogShownAgainForTheBombUnlockLevelTeachesTheBooster()
        {
            using (Player p = Player.OnMap(8))
            {
                // The dialog shown for level 3 and closed is the one level 9 opens.
                p.Command("tap LevelStarBtn3");
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/CloseButton");
                p.Command("tap LevelStarBtn9");
                // The reused dialog's TNT count is refreshed to the three granted for level 9.
                Assert.Equal("3", Player.Showing<LevelTaskTipUI>().m_TNTProps.m_propsNumText.text);
                Assert.True(TeachPropsManager.Instance.mDialogObj.gameObject.activeSelf);
                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/CloseButton");
                // Close is still ignored while the lesson waits for the booster.
                Assert.NotNull(Player.Showing<LevelTaskTipUI>());
            }
        }

        [Fact]
        public void FirstLevelTutorialAllowsOnlyItsSwapThenIsPassed()
        {
            // A new Player with no map preset starts on the loading screen, whose PlayButton goes
            // straight into level 1 and its tutorial.
            using (Player p = new Player())
            {
                p.Run(1.5f);
                p.Command("tap LoadingConfig/PlayButton");
                p.Run(3f);
                Assert.True(TeachManager.Instance.isInTeach);
                Assert.Equal(TeachManager.GuideLv.LV1, TeachManager.Instance.GetCurrentGuideLv());

                // The tutorial's own swap: it is taken and one move counted, but the tutorial is
                // not passed yet.
                p.Command("swap 3 4 4 4");
                Assert.Equal(1, GameController.Instance.useMoves);
                // NotEqual because the key may be unset or hold another value before the closing
                // hint.
                Assert.NotEqual("2", ArchiveManager.GetString("lv1TeachPassed"));

                // Once the board settles, the closing hint offers OK.
                p.Run(3f);
                // Here SkipButton is the closing hint's OK; tapping it writes 2 for passed and
                // ends the tutorial.
                p.Command("tap UICamera/TeachCanvas/Tutorial/CanvasDialog/SkipButton");
                Assert.Equal("2", ArchiveManager.GetString("lv1TeachPassed"));
                Assert.False(TeachManager.Instance.isInTeach);
            }
        }

        [Fact]
        public void APassedTutorialShowsNoDialog()
        {
            // lv2TeachPassed is already 2, so level 2 starts without its tutorial.
            using (Player p = Player.OnMap(1, "lv2TeachPassed", "2"))
            {
                p.Command("tap LevelStarBtn2");
                Play(p);
                // show lists what is on screen; with no entry naming a tutorial, its dialog never
                // opened.
                Assert.DoesNotContain("tutorial", p.Command("show"));
            }
        }

        [Fact]
        public void TutorialRefusesOtherMatchingSwapsUntilSkipped()
        {
            using (Player p = Player.OnMap(1))
            {
                p.Command("tap LevelStarBtn2");
                Play(p);
                Assert.Equal(TeachManager.GuideLv.LV2, TeachManager.Instance.GetCurrentGuideLv());
                // The move finder's swap makes a line, but it is not the one the tutorial shows.
                string hint = p.Command("hint").Trim();
                p.Command(hint);
                // Refused: no move is spent.
                Assert.Equal(0, GameController.Instance.useMoves);

                p.Command("tap UICamera/TeachCanvas/Tutorial/CanvasDialog/SkipButton");
                Assert.Equal("2", ArchiveManager.GetString("lv2TeachPassed"));
                // After the skip, the same swap is accepted and counts as the first move.
                p.Command(hint);
                Assert.Equal(1, GameController.Instance.useMoves);
            }
        }

        [Fact]
        public void TutorialsOfLevelsTwoToFiveAcceptTheirScriptedSwapsThenArePassed()
        {
            // Level, its scripted swaps, and the special piece the first one leaves (with its cell).
            var cases = new (int, string[], ChessEffect, int, int)[]
            {
                (2, new[] { "swap 3 7 3 6", "swap 5 7 5 6" }, ChessEffect.ColumnElim, 3, 6),
                (3, new[] { "swap 2 8 2 7", "swap 2 5 2 4", "swap 6 4 6 5", "swap 6 4 6 3" }, ChessEffect.TNT, 2, 5),
                (4, new[] { "swap 3 7 3 8", "swap 3 8 3 7" }, ChessEffect.Universal, 3, 8),
                (5, new[] { "swap 3 4 4 4" }, ChessEffect.Universal, 3, 4),
            };
            // Each case runs in a fresh Player, so archive keys and the board of one level do not
            // carry over into the next.
            foreach (var (level, swaps, effect, x, y) in cases)
            {
                // Marks every earlier tutorial passed; for level 3 this gives lv1TeachPassed 2 and
                // lv2TeachPassed 2, so only this level's tutorial starts.
                string[] passed = Enumerable.Range(1, level - 1).SelectMany(n => new[] { "lv" + n + "TeachPassed", "2" }).ToArray();
                using (Player p = Player.OnMap(level - 1, passed))
                {
                    p.Command("tap LevelStarBtn" + level);
                    // Level 5 first teaches the extra-moves booster: it is chosen before Play.
                    Play(p, level == 5 ? new[] { "AddMoves" } : new string[0]);
                    if (level == 5)
                    {
                        // On level 5 the special piece comes from the AddMoves booster at start,
                        // so it is checked before any swap.
                        Assert.Equal(effect, ChessManager.Instance.gridChess[x, y].chessEffect);
                    }
                    for (int i = 0; i < swaps.Length; i++)
                    {
                        // GuideLv values follow the levels in order, LV1 + level - 1; checking
                        // before each swap shows the tutorial is still running.
                        Assert.Equal(TeachManager.GuideLv.LV1 + level - 1, TeachManager.Instance.GetCurrentGuideLv());
                        p.Command(swaps[i]);
                        // Every scripted swap is accepted and spends exactly one move.
                        Assert.Equal(i + 1, GameController.Instance.useMoves);
                        // The board must settle before the next scripted swap or the piece check
                        // reads it.
                        BoardRulesTests.Settle(p);
                        if (i == 0 && level < 5)
                        {
                            // On levels 2 to 4 it is the first scripted swap that makes the
                            // special piece at the given cell.
                            Assert.Equal(effect, ChessManager.Instance.gridChess[x, y].chessEffect);
                        }
                    }
                    // After the last scripted swap the tutorial is marked passed without any skip
                    // tap.
                    Assert.Equal("2", ArchiveManager.GetString("lv" + level + "TeachPassed"));
                }
            }
        }
    }
}
