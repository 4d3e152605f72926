// The end of a level: out of moves and the offer to play on, the failed
// dialog and its replay, and the win with its settlement, saved result and the way on.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;
using static Game.Tests.BoardRulesTests;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own player and archive through Saved, then drives the board with Play,
    /// Paint and MoveInTheCorner, which come from BoardRulesTests through the static using.
    /// </summary>
    public class LevelEndTests
    {
        /// <summary>
        /// A player whose save holds these archive values when the game starts.
        /// </summary>
        static Player Saved(params (string, string)[] values)
        {
            // The player is built with boot: false, so the archive values can be written before
            // anything reads them.
            Player p = new Player(boot: false);
            foreach (var (key, value) in values)
            {
                // These writes must come before Example.Program.Start, because the started game
                // reads the save as it loads.
                ArchiveManager.SetString(key, value);
            }
            Example.Program.Start();
            // Gives the started game time to load before the test taps or plays anything.
            p.Run(2);
            return p;
        }

        /// <summary>
        /// Builds the full hierarchy path by walking up the parents, because the tap command takes
        /// a path rather than an object. For example, a button "Close" under "Panel" under "Canvas"
        /// gives "Canvas/Panel/Close".
        /// </summary>
        static void Tap(Player p, Component target)
        {
            string path = target.name;
            for (Transform t = target.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            p.Command("tap " + path);
        }

        // Level 23 has two moves: play both, and the offer to play on opens.
        static LevelGameOverTipUI RunOutOfMoves(Player p, bool start = true)
        {
            // Pass start as false when the level is already loaded, for example after a replay, so
            // that the moves are played on the current board.
            if (start)
            {
                Play(p, 23);
            }
            MoveInTheCorner(p);
            MoveInTheCorner(p);
            // After the second move the offer needs a moment to open, so the game runs on before
            // the dialog is checked.
            p.Run(1);
            LevelGameOverTipUI tip = GameController.Instance.m_LevelGameOverTipUI;
            Assert.True(tip.gameObject.activeInHierarchy);
            // No sale to offer: its row stays hidden.
            Assert.False(tip.failPromotionUI.activeSelf);
            Assert.Equal(GameState.OutOfMoves, GameController.Instance.GetGameState());
            Assert.Equal("0", MovesLeft());
            return tip;
        }

        // Level 27 wants three reds: one match wins it; the win sequence ends in the settlement.
        static LevelSettlementUI Win(Player p)
        {
            Play(p, 27);
            // With reds at (1,1), (2,1) and (3,2), the swap below moves the red from (3,2) to
            // (3,1) and makes a row of three at y=1, which is the level's whole target.
            Paint("1,1=R", "2,1=R", "3,2=R");
            p.Command("swap 3 2 3 1");
            // This long run lets the match, the win sequence and the settlement dialog all play
            // out.
            p.Run(20);
            LevelSettlementUI settlement = GameController.Instance.m_LevelSettlementUI;
            Assert.True(settlement.gameObject.activeInHierarchy);
            return settlement;
        }

        [Fact]
        public void OutOfMovesPlayOnBuysFiveMovesForTwentyFiveCoins()
        {
            // 30 coins cover the 25-coin offer, which leaves the 5 coins checked below.
            using (var p = Saved(("CoinsAmount", "30")))
            {
                LevelGameOverTipUI tip = RunOutOfMoves(p);
                Assert.Equal("Out of moves", tip.m_Title.text);

                Tap(p, tip.goOnByCoin);

                Assert.False(tip.gameObject.activeInHierarchy);
                // Playing on sets the move count to five; the extra move below then takes it to
                // four, which shows the level really goes on.
                Assert.Equal("5", MovesLeft());
                Assert.Equal(5, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
                MoveInTheCorner(p);
                Assert.Equal("4", MovesLeft());
            }
        }

        [Fact]
        public void PlayOnWithTooFewCoinsAddsNoMoves()
        {
            // 24 coins is one short of the 25 needed, so the tap changes nothing: moves, coins and
            // state all stay as they were.
            using (var p = Saved(("CoinsAmount", "24")))
            {
                Tap(p, RunOutOfMoves(p).goOnByCoin);
                Assert.Equal("0", MovesLeft());
                Assert.Equal(24, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal(GameState.OutOfMoves, GameController.Instance.GetGameState());
            }
        }

        [Fact]
        public void DecliningTheOfferFailsTheLevelAndReplayLoadsItAgain()
        {
            using (var p = Saved())
            {
                LevelGameOverTipUI tip = RunOutOfMoves(p);
                // The score is read before the close tap so it can be compared with the highest
                // score that the failure saves.
                int score = ScoreManager.Instance.totlaScore;
                Tap(p, tip.m_CloseButton);

                LevelFailedUI failed = GameController.Instance.m_LevelFailedUI;
                Assert.True(failed.gameObject.activeInHierarchy);
                Assert.Equal(GameState.GameFail, GameController.Instance.GetGameState());
                Assert.Equal(score.ToString(), ArchiveManager.GetString("23LevelHighestScore"));
                // Four lives, because the level's first move spent one of the five and a failure
                // gives none back.
                Assert.Equal("4", ArchiveManager.GetString("LifeAmount"));

                // The controller is kept so the test can show that Replay loads the scene again
                // and builds a new controller.
                GameController before = GameController.Instance;
                Tap(p, failed.m_ReplayButton);
                p.Run(3);
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.False(GameController.Instance == before);
                Assert.Equal(23, GameController.Instance.levelInfo.levelId);
                Assert.Equal("2", MovesLeft());
                // After a failure the level first offers boosters for a video: declined.
                Tap(p, Object.FindObjectOfType<FailWatchVideoUI>().closeBtn);
                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());

                // Failed again with no life left: Replay offers lives and the level waits.
                Tap(p, RunOutOfMoves(p, false).m_CloseButton);
                // The lives are zeroed after the failure but before Replay, so Replay finds no
                // life to spend.
                ArchiveManager.SetString("LifeAmount", "0");
                Tap(p, GameController.Instance.m_LevelFailedUI.m_ReplayButton);
                p.Run(3);
                // With no life the level does not start: the state stays None while the life
                // purchase dialog waits.
                Assert.Equal(GameState.None, GameController.Instance.GetGameState());
                Assert.Contains(Object.FindObjectsOfType<BaseTipUI>(), d => d.name.StartsWith("PurchaseLife") && d.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void NoMatchesLeftEndsTheLevelAndCloseLeadsToTheMap()
        {
            using (var p = Saved())
            {
                // Level 24: three cells in a row; once its two TNT go off, no swap can match.
                Play(p, 24);
                p.Command("swap 3 4 4 4");
                // The longer run lets both TNT go off before the game finds that no swap is left.
                p.Run(10);
                LevelEndGameUI end = GameController.Instance.m_EndGameUI;
                Assert.True(end.gameObject.activeInHierarchy);
                Assert.Equal("No matches", end.m_titleText.text);

                Tap(p, end.m_EndGameButton);
                LevelFailedUI failed = GameController.Instance.m_LevelFailedUI;
                Assert.True(failed.gameObject.activeInHierarchy);
                Assert.Equal(GameState.GameFail, GameController.Instance.GetGameState());
                // Closing the failed dialog, unlike Replay, leaves the level for the map.
                Tap(p, failed.m_Closebutton);
                p.Run(2);
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void WinningSavesTheResultAndNextLoadsTheOpenNextLevel()
        {
            // HeadIconMoveLevel 31 is past level 27, which is the case where Next loads the
            // following level straight away.
            using (var p = Saved(("HighestPassedLevel", "30"), ("HeadIconMoveLevel", "31")))
            {
                LevelSettlementUI settlement = Win(p);
                int score = ScoreManager.Instance.totlaScore;
                LevelStarInfo stars = LevelStarConfig.Instance.GetLevelStarInfo(27);
                // Takes the highest threshold the score meets. For example, a score at or above
                // star2 but below star3 gives 2, and a score below star1 gives 0.
                int star = score >= stars.star3 ? 3 : score >= stars.star2 ? 2 : score >= stars.star1 ? 1 : 0;
                Assert.Equal(score.ToString(), settlement.m_ScoreText.text);
                // The first move spent a life; the win gives it back.
                Assert.Equal("5", ArchiveManager.GetString("LifeAmount"));
                Assert.Equal(score.ToString(), ArchiveManager.GetString("27LevelHighestScore"));
                Assert.Equal(star.ToString(), ArchiveManager.GetString("27LevelStars"));
                // Still 30, because winning level 27 lies below the highest level already passed
                // and does not lower it.
                Assert.Equal("30", ArchiveManager.GetString("HighestPassedLevel"));

                Tap(p, settlement.m_NextButtom);
                p.Run(3);
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                Assert.Equal(28, GameController.Instance.levelInfo.levelId);
                Assert.Equal(GameState.InGame, GameController.Instance.GetGameState());
            }
        }

        [Fact]
        public void NextLeadsToTheMapWhenTheMapHasNotMovedPastTheLevel()
        {
            // Here HeadIconMoveLevel equals the level just won, so Next goes back to the map
            // instead of loading level 28.
            using (var p = Saved(("HighestPassedLevel", "27"), ("HeadIconMoveLevel", "27")))
            {
                Tap(p, Win(p).m_NextButtom);
                p.Run(2);
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            }
        }
    }
}
