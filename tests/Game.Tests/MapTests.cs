/*
 * Covers the player's saved progress as the map and GameInfoManager show it: lives and their
 * clock, refills, coins and tools, unlocked levels, the avatar, level chests and the gift for
 * finishing every level. Each test sets archive values first, either through Player.OnMap with key
 * and value pairs or through Lives, and then reads the result back from GameInfoManager, the
 * archive or the top bar. Time-based cases set their timestamps relative to DateTime.Now with Ago,
 * so they need no clock control. Win stands in for the settlement dialog: it saves the result,
 * sets the settlement-closed flag and loads the map, which is what sets the avatar moving.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // Lives, refilling them, coins and boosters, the level map, level chests and the all-levels
    // gift, on the map the example's start reaches.
    public class MapTests
    {
        /// <summary>
        /// The win dialog's part: the result saved, then its close goes back to the map.
        /// </summary>
        static void Win(Player p, int level, int stars)
        {
            // The result is saved against the configured level info, which also becomes the
            // current level, as it would after a level is played.
            LevelInfo info = LevelConfig.Instance.GetLevelInfo(level);
            GameData.Instance.currentLevelInfo = info;
            info.SaveResult(1000, stars, true, false);
            // Without this flag the map treats the return as one with no new win and the avatar
            // stays put, as TheAvatarStaysWithoutANewWinAndALockedChestOnlyExplains shows.
            GameMapData.SetisLevelSettlementUICLose(true);
            GameData.Instance.LoadSence(SenceType.LevelMap);
            // A short run so the map scene loads before the caller checks anything.
            p.Run(0.1f);
        }

        static string Ago(int minutes)
        {
            // Written in the default ToString format, the same form used for the unlimited-life
            // end time, so the game reads back both kinds of timestamp the same way.
            return DateTime.Now.AddMinutes(-minutes).ToString();
        }

        static LevelStarBtnControl Btn(int level)
        {
            // Finds the button by its object name, for example "LevelStarBtn12", the same name
            // that the tap command uses.
            return GameObject.Find("LevelStarBtn" + level).GetComponent<LevelStarBtnControl>();
        }

        static MapTopPanelControl Top
        {
            get { return GameObject.Find("Canvas/MapTop").GetComponent<MapTopPanelControl>(); }
        }

        static GameInfoManager Info
        {
            // CreateInstance is called on every read, so each assertion sees the values as they
            // are at that moment.
            get { return GameInfoManager.CreateInstance(); }
        }

        // Minutes and seconds of a "m:ss" countdown.
        static int Seconds(string text)
        {
            string[] parts = text.Split(':');
            // For example, "14:55" gives 14*60 + 55 = 895 seconds; invariant culture keeps the
            // parse independent of the machine's locale.
            return int.Parse(parts[0], CultureInfo.InvariantCulture) * 60 + int.Parse(parts[1], CultureInfo.InvariantCulture);
        }

        [Fact]
        public void LivesComeBackOneEveryTwentyMinutesOnTheTopBar()
        {
            using (Player p = Player.OnMap(10, "LifeAmount", "2", "LifeCheckedTimeStamp", Ago(45), "LifeCountDownMinuteDiff", "0", "LifeCountDownSecondDiff", "0"))
            {
                p.Run(1.5f);

                // 45 minutes at one life per 20 minutes gives two lives (2 becomes 4), and the 5
                // minutes left over count towards the next life.
                Assert.Equal(4, Info.lifeAmount);
                Assert.Equal("4", Top.mHeartNumText.text);
                // That leaves 15:00 until the next life; the range allows a few seconds for the
                // time the run takes.
                Assert.InRange(Seconds(Top.mHeartText.text), 14 * 60 + 50, 15 * 60);
                // The add button stays visible while the bar is below five.
                Assert.True(Top.mLifeAddImage.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TwentyFiveCoinsRefillTheLivesFromTheMap()
        {
            using (Player p = Player.OnMap(10, "CoinsAmount", "30", "LifeAmount", "2", "LifeCheckedTimeStamp", Ago(0), "LifeCountDownMinuteDiff", "0", "LifeCountDownSecondDiff", "0"))
            {
                p.Command("tap LifeAdd");
                Assert.NotNull(Player.Showing<BuyLifeWithCoins>());

                p.Command("tap PayCoinsButton");

                // Paying 25 of the 30 coins fills the bar to five and leaves 5 coins.
                Assert.Equal(5, Info.lifeAmount);
                Assert.Equal(5, Info.coinAmount);
                Assert.Equal("5", Top.mCoinsText.text);
                LifeFullAfteSeeAdUI done = Player.Showing<LifeFullAfteSeeAdUI>();
                Assert.Equal("Refill the lives so you can continue the game", done.mDialogContext.text);
                p.Command("tap OkButton");
                Assert.Null(Player.Showing<LifeFullAfteSeeAdUI>());
            }
        }

        [Fact]
        public void CoinsAndBoostersAreKeptAndTheBarFollows()
        {
            using (Player p = Player.OnMap(10))
            {
                Info.AddCoins(100);
                Assert.Equal("100", ArchiveManager.GetString("CoinsAmount"));
                // The show command prints the top bar's texts, so the bar must already show the
                // new 100 coins.
                Assert.Contains("top | HeartText: Full | HeartNum: 5 | CoinsText: 100 |", p.Command("show"));

                // 150 is more than the 100 held, so the spend fails and the balance is kept.
                Assert.False(Info.SpendCoins(150));
                Assert.Equal(100, Info.coinAmount);

                Info.AddTools("3", 2);
                // Tool stock is stored under the tool id followed by "ToolAmount", so tool "3" is
                // kept as "3ToolAmount".
                Assert.Equal("2", ArchiveManager.GetString("3ToolAmount"));
            }
        }

        [Fact]
        public void MapOpensPassedLevelsAndTheAvatarMovesOnAfterAWin()
        {
            using (Player p = Player.OnMap(10, "3LevelStars", "2"))
            {
                // With level 10 as the highest passed, levels 1 to 11 are open and 12 is locked.
                for (int level = 1; level <= 11; level++)
                {
                    Assert.True(Btn(level).mButton.enabled);
                }
                Assert.False(Btn(12).mButton.enabled);
                // The star list starts at index 0, so the saved 2 stars for level 3 show index 1
                // and hide index 2.
                Assert.True(Btn(3).mLevelStarList[1].activeSelf);
                Assert.False(Btn(3).mLevelStarList[2].activeSelf);
                Assert.True(Btn(11).mHeadProtrait.gameObject.activeSelf);

                Win(p, 11, 3);
                // Right after the win the avatar is still on 11; it moves only once the map has
                // had time to run.
                Assert.True(Btn(11).mHeadProtrait.gameObject.activeSelf);
                p.Run(3f);

                // The avatar now stands on level 12, which the win has unlocked.
                Assert.Equal(12, Info.headIconMoveLevel);
                Assert.True(Btn(12).mButton.enabled);
                Assert.True(Btn(12).mHeadProtrait.gameObject.activeSelf);
                Assert.False(Btn(11).mHeadProtrait.gameObject.activeSelf);
                Assert.True(Btn(11).mLevelStarList[2].activeSelf);

                p.Command("tap LevelStarBtn12");
                Assert.Equal(12, GameData.Instance.currentLevelInfo.levelId);
                Assert.NotNull(Player.Showing<LevelTaskTipUI>());
            }
        }

        [Fact]
        public void AGoldLevelsChestPaysItsCoinsAfterTheWin()
        {
            using (Player p = Player.OnMap(9))
            {
                Assert.StartsWith("10,", PlayerPrefs.GetString(CommonDefine.JEWELBOX));

                // Winning level 10, where the first chest in the list sits, is what opens that
                // chest.
                Win(p, 10, 1);
                p.Run(4.5f);
                JewelBoxOpenedDialogUI chest = Player.Showing<JewelBoxOpenedDialogUI>();
                // The chest dialog opens only after the map has run for a while.
                Assert.Equal("50", chest.needAddCoinsNumber.text);

                p.Command("tap ClaimButton");
                p.Run(1f);

                Assert.Equal(50, Info.coinAmount);
                Assert.Equal("50", Top.mCoinsText.text);
                // Once the chest is claimed it leaves the list, so the list now begins with the
                // next chest, at 20.
                Assert.StartsWith("20,", PlayerPrefs.GetString(CommonDefine.JEWELBOX));
            }
        }

        [Fact]
        public void AChestOnTheHighestLevelOfASaveWithoutAUserIdStays()
        {
            // The first sync makes the user; the server holds no game of its own to restore.
            using (Player p = Player.OnMap(30))
            {
                Assert.StartsWith("30,", PlayerPrefs.GetString(CommonDefine.JEWELBOX));
            }
        }

        /// <summary>
        /// Writes the four archive values the life clock is read from. The next lifeAmount read
        /// works the count out from them, with no game run in between.
        /// </summary>
        static void Lives(string amount, string checkedAt, string minutes, string seconds)
        {
            ArchiveManager.SetString("LifeAmount", amount);
            ArchiveManager.SetString("LifeCheckedTimeStamp", checkedAt);
            ArchiveManager.SetString("LifeCountDownMinuteDiff", minutes);
            ArchiveManager.SetString("LifeCountDownSecondDiff", seconds);
        }

        static int Left(int[] stamp)
        {
            // Turns a [minutes, seconds] pair into seconds; a full bar returns [-1, -1] instead,
            // which is checked directly rather than through this method.
            return stamp[0] * 60 + stamp[1];
        }

        [Fact]
        public void LivesRegenerateByTheClockUpToFive()
        {
            using (Player p = new Player(boot: false))
            {
                // 45 minutes: two lives, and 5 minutes towards the next.
                Lives("2", Ago(45), "0", "0");
                Assert.Equal(4, Info.lifeAmount);
                Assert.InRange(Left(Info.GetLifeTimeStamp()), 14 * 60 + 55, 15 * 60);

                // Saved progress counts: 15:30 saved plus 5 minutes give one life and 0:30.
                Lives("3", Ago(5), "15", "30");
                Assert.Equal(4, Info.lifeAmount);
                Assert.InRange(Left(Info.GetLifeTimeStamp()), 19 * 60 + 25, 19 * 60 + 30);

                // The bar stops at five, with no countdown.
                Lives("2", Ago(100), "0", "0");
                // 100 minutes would be worth five lives, but the count stops at five.
                Assert.Equal(5, Info.lifeAmount);
                Assert.Equal(new[] { -1, -1 }, Info.GetLifeTimeStamp());

                // A day away refills the bar too.
                Lives("0", DateTime.Now.AddDays(-1).AddMinutes(-10).ToString(), "0", "0");
                Assert.Equal(5, Info.lifeAmount);

                // A clock set back gives nothing.
                Lives("2", DateTime.Now.AddHours(1).ToString(), "0", "0");
                // The check time lies an hour ahead, so no time counts as passed and the two lives
                // stay.
                Assert.Equal(2, Info.lifeAmount);
            }
        }

        [Fact]
        public void SpendingALifeRestartsTheClockOnlyFromAFullBar()
        {
            using (Player p = new Player(boot: false))
            {
                Assert.True(Info.SpendLives(1));
                Assert.Equal(4, Info.lifeAmount);
                // Spending from a full bar starts the countdown from zero.
                Assert.Equal("0", ArchiveManager.GetString("LifeCountDownMinuteDiff"));

                Lives("3", Ago(0), "7", "0");
                Assert.True(Info.SpendLives(1));
                Assert.Equal(2, Info.lifeAmount);
                // From a bar below five, spending keeps the saved countdown, which is still 7.
                Assert.Equal("7", ArchiveManager.GetString("LifeCountDownMinuteDiff"));

                Lives("0", Ago(0), "0", "0");
                Assert.False(Info.SpendLives(1));
                Assert.Equal(0, Info.lifeAmount);

                // Adding nine lives to an empty bar stops at five and reports true; a further add
                // to a full bar reports false.
                Assert.True(Info.AddLives(9, false));
                Assert.Equal(5, Info.lifeAmount);
                Assert.False(Info.AddLives(1, false));

                // Unlimited lives until tomorrow: the bar is full and nothing is spent.
                Lives("1", Ago(0), "0", "0");
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME, DateTime.Now.AddDays(1).ToString());
                // While the unlimited end time lies ahead, lifeAmount reads as five and SpendLives
                // reports false.
                Assert.False(Info.SpendLives(1));
                Assert.Equal(5, Info.lifeAmount);
            }
        }

        [Fact]
        public void UnlimitedLivesFillTheBarAndCountDownOnIt()
        {
            using (Player p = Player.OnMap(10, "LifeAmount", "1", "LifeCheckedTimeStamp", Ago(0), "LifeCountDownMinuteDiff", "0", "LifeCountDownSecondDiff", "0"))
            {
                // The gift box's two hours, shown on the bar at once.
                Top.ShowUnlimitedLife();
                DateTime end = Convert.ToDateTime(ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME));
                // The end time is about two hours ahead; the range allows for the time taken since
                // it was written.
                Assert.InRange((end - DateTime.Now).TotalMinutes, 119, 120);
                Assert.Equal(5, Info.lifeAmount);

                p.Run(1.1f);
                Assert.True(Top.mUnlimitedLife.gameObject.activeSelf);
                Assert.False(Top.mHeartNumText.gameObject.activeSelf);
                // The bar hides the life count and shows an hours:minutes:seconds countdown
                // instead.
                Assert.StartsWith("01:59:", Top.mHeartText.text);

                // More hours go on top of a running period.
                DottingUtils.GetInstance().AddUnlimitedLives(1);
                // The extra hour is added to the stored end time, not to the current time.
                Assert.Equal(end.AddHours(1), Convert.ToDateTime(ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME)));
            }
        }

        [Fact]
        public void RefillOffersAVideoWithoutCoinsAndNothingOffline()
        {
            using (Player p = Player.OnMap(10, "CoinsAmount", "10", "LifeAmount", "2", "LifeCheckedTimeStamp", Ago(0), "LifeCountDownMinuteDiff", "0", "LifeCountDownSecondDiff", "0"))
            {
                // The open dialog's countdown follows the bar's.
                p.Command("tap LifeAdd");
                // With 10 coins, less than the 25 a refill costs, the refill button offers a video
                // instead.
                BuyLifeWithSeeAdUI video = Player.Showing<BuyLifeWithSeeAdUI>();
                Assert.Equal(Top.mHeartText.text, video.lifeFullNeedTime.text);
                p.Command("tap WatchVideoButton");
                Assert.Equal(3, Info.lifeAmount);
                // The video adds one life and costs no coins.
                Assert.Equal(10, Info.coinAmount);
                Assert.Equal("Get a reward of 1 life", Player.Showing<LifeFullAfteSeeAdUI>().mDialogContext.text);
                p.Command("tap OkButton");

                Application.internetReachability = NetworkReachability.NotReachable;
                p.Command("tap LifeAdd");
                // Offline, with too few coins, neither a video nor a purchase is offered; closing
                // the dialog adds nothing.
                Assert.NotNull(Player.Showing<BuyWithOutCoinsAd>());
                p.Command("tap CloseButton");
                Assert.Null(Player.Showing<BuyWithOutCoinsAd>());
                Assert.Equal(3, Info.lifeAmount);

                // With no life left a level button offers lives, not the level.
                Lives("0", Ago(0), "0", "0");
                // 10 coins plus 20 makes 30, enough for the 25-coin refill, so the level button
                // offers the purchase.
                Info.AddCoins(20);
                p.Command("tap LevelStarBtn5");
                Assert.NotNull(Player.Showing<BuyLifeWithCoins>());
                Assert.Null(Player.Showing<LevelTaskTipUI>());
                p.Command("tap CloseButton");

                // A full bar only shows a short notice.
                Info.AddLivesToFull();
                Example.Program.Tap("Life");
                p.Run(0.1f);
                Assert.True(Top.mLifeFullTipsUI.gameObject.activeSelf);
                Assert.Null(Player.Showing<BuyLifeWithCoins>());
                p.Run(2f);
                // The full-bar notice hides itself after about two seconds.
                Assert.False(Top.mLifeFullTipsUI.gameObject.activeSelf);
            }
        }

        [Fact]
        public void CoinsCannotGoBelowZeroAndTheBarWaitsForFlyingCoins()
        {
            using (Player p = Player.OnMap(10, "CoinsAmount", "40"))
            {
                Assert.True(Info.SpendCoins(40));
                Assert.Equal(0, Info.coinAmount);
                // At zero coins even a spend of one fails, so the balance never goes below zero.
                Assert.False(Info.SpendCoins(1));
                Assert.Equal("0", Top.mCoinsText.text);

                GameMapData.SetIsCoinsFlying(true);
                Info.AddCoins(30);
                // While coins are flying the balance changes but the bar text stays the same;
                // clearing the flag and then an application focus event update it.
                Assert.Equal("0", Top.mCoinsText.text);
                GameMapData.SetIsCoinsFlying(false);
                EngineHost.ApplicationFocus(true);
                Assert.Equal("30", Top.mCoinsText.text);

                // Tools: a spend beyond the stock keeps it, but is still reported.
                int reported = 0;
                Info.MyToosChanged += (id, count) => reported += count;
                Info.AddTools("6", 1);
                Info.SpendTools("6", 2);
                Assert.Equal(1, Info.GetToolAmount("6"));
                // The event reports both calls, +1 for the add and -2 for the refused spend, which
                // sums to -1 even though the stock stays at 1.
                Assert.Equal(-1, reported);
                // A tool that was never added reads as zero.
                Assert.Equal(0, Info.GetToolAmount("7"));
            }
        }

        [Fact]
        public void TheAvatarStaysWithoutANewWinAndALockedChestOnlyExplains()
        {
            using (Player p = Player.OnMap(10))
            {
                // Back from a level without a new win: nothing moves.
                GameData.Instance.LoadSence(SenceType.LevelMap);
                p.Run(3f);
                Assert.True(Btn(11).mHeadProtrait.gameObject.activeSelf);
                // Without the settlement-closed flag the avatar stays on 11 and headIconMoveLevel
                // stays 0.
                Assert.Equal(0, Info.headIconMoveLevel);

                p.Command("tap LevelStarBtn20/Jewelbox");
                Assert.NotNull(GameObject.Find("Canvas/JewelBoxUI"));
                Assert.Equal(0, Info.coinAmount);
                // Tapping a chest that is still locked only opens the chest panel: it pays no
                // coins and the chest stays in the list.
                Assert.Contains("20", PlayerPrefs.GetString(CommonDefine.JEWELBOX).Split(','));
            }
        }

        [Fact]
        public void TheLastLevelsChestGivesTheAllLevelsGift()
        {
            using (Player p = Player.OnMap(279))
            {
                // Level 280 is the last configured level, so its chest gives the all-levels gift
                // rather than a level chest.
                Win(p, 280, 1);
                p.Run(4.5f);

                Assert.NotNull(Player.Showing<CompletedAllLevelGiftUI>());
                Assert.Equal(50, Info.coinAmount);
                for (int prop = 1; prop <= 7; prop++)
                {
                    // The gift adds one of each tool, ids 1 to 7.
                    Assert.Equal(1, Info.GetToolAmount(prop.ToString()));
                }
                // The chest list is empty afterwards, and the avatar stays on 280 because there is
                // no level after it.
                Assert.Equal("", PlayerPrefs.GetString(CommonDefine.JEWELBOX));
                Assert.True(Btn(280).mHeadProtrait.gameObject.activeSelf);
                p.Command("tap SweetButton");
                Assert.Null(Player.Showing<CompletedAllLevelGiftUI>());
            }
        }
    }
}
