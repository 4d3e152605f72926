using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    /// <summary>
    /// The rewarded video, the interstitials and the exit dialog's banner, on the ad stand-ins.
    /// </summary>
    public class AdsTests
    {
        // A player with this highest passed level, buy sign (as the server knows it too) and saved
        // values, started and on the level map; the level rush is over, so no event dialog opens.
        static Player OnMap(int highest, string buySign, params string[] saved)
        {
            // Save values go into ArchiveManager after the Player is made and before
            // Example.Program.Start, so they are already stored when the program starts; the
            // caller's pairs are written after these defaults.
            Player p = new Player(boot: false);
            ArchiveManager.SetString(GameInfoDefine.HighestPassedLevel, highest.ToString());
            // The end time is put 31 hours before now, so it is already past; DateTime.ToString
            // uses the current culture, so the stored text follows the culture of the test run.
            ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, DateTime.Now.AddHours(-31).ToString());
            ArchiveManager.SetBoolean("has_show_Rejoin_dialog", true);
            // saved is read as key and value pairs: OnMap(8, "0", "NextShowAdLevel", "2") stores
            // NextShowAdLevel as "2"; an odd count makes saved[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < saved.Length; i += 2)
            {
                ArchiveManager.SetString(saved[i], saved[i + 1]);
            }
            // The same user id and buy sign go to the local UserManager and to the fake server's
            // user "u1", so both sides agree; the tests pass "1" for a paying player and "0"
            // otherwise.
            UserManager.Instance.UserId = "u1";
            UserManager.Instance.BuySign = buySign;
            p.Server.Users["u1"] = new GameServer.User { UserId = "u1", BuySign = buySign };
            Example.Program.Start();
            p.Run(3);
            p.Command("tap LoadingConfig/PlayButton");
            // The test stops here if Play did not lead to the level map, so every test begins from
            // that scene.
            Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            return p;
        }

        // A level started from the map, as the level-start dialog leaves it.
        static void StartLevel(Player p, int level)
        {
            GameData.Instance.currentLevelInfo = LevelConfig.Instance.GetLevelInfo(level);
            SceneManager.LoadScene("Game");
            p.Run(3);
        }

        /// <summary>
        /// Returns the first BaseTipUI with exactly this name that is showing, or null when none
        /// is, which lets tests prove a dialog closed with Assert.Null; instantiated prefabs carry
        /// Unity's "(Clone)" suffix, as in PurchaseLifeWithNoCoins(Clone).
        /// </summary>
        static BaseTipUI Shown(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<BaseTipUI>().FirstOrDefault(d => d.name == name && d.IsShow);
        }

        // Back on the map opens the exit dialog.
        static QuitGameTipUI OpenExitDialog(Player p)
        {
            // Run(1) lets the game handle the key press before the dialog is looked up; if the
            // dialog is not showing, Shown gives null and the cast keeps it null for the caller's
            // Assert.NotNull.
            Input.PressKey(KeyCode.Escape);
            p.Run(1);
            return (QuitGameTipUI)Shown("ExitConfirmTipUI");
        }

        static BannerView Banner()
        {
            // Reads AdManager's private bannerViewDic by reflection, so renaming that field makes
            // GetField return null and this line throw. The result is null when no banner is
            // stored under the current banner ID, and callers that read IsShowing then throw.
            FieldInfo field = typeof(AdManager).GetField("bannerViewDic", BindingFlags.Instance | BindingFlags.NonPublic);
            Dictionary<string, BannerView> banners = (Dictionary<string, BannerView>)field.GetValue(AdManager.Instance());
            BannerView banner;
            return banners.TryGetValue(AdManager.GetBannerID(), out banner) ? banner : null;
        }

        const string WatchVideo = "CommonTipUI/PurchaseLifeWithNoCoins(Clone)/Dialog/WatchVideoButton";

        // Two lives and no coins: the map's life button offers a video for a life.
        static Player OnMapWantingALife(params string[] saved)
        {
            // The pairs give 2 lives, checked now, with a zero countdown; the caller's pairs are
            // appended after them, so one naming the same key is written later.
            string[] lives = { "LifeAmount", "2", "LifeCheckedTimeStamp", DateTime.Now.ToString(), "LifeCountDownMinuteDiff", "0", "LifeCountDownSecondDiff", "0" };
            Player p = OnMap(8, "0", lives.Concat(saved).ToArray());
            p.Command("tap Canvas/MapTop/Life");
            Assert.NotNull(Shown("PurchaseLifeWithNoCoins(Clone)"));
            return p;
        }

        // The AdMob video in stock is gone (used up elsewhere): the next one comes from Unity Ads.
        static void NoAdMobVideo()
        {
            // Clears the private loaded flag on the RewardBasedVideoAd instance by reflection;
            // tests call this before every tap meant to reach Unity Ads, not once per test.
            typeof(RewardBasedVideoAd).GetField("loaded", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(RewardBasedVideoAd.Instance, false);
        }

        /// <summary>
        /// The tap takes lives from 2 to 3 and closes the dialog; the extra Run(3) after the tap
        /// checks that no later frame grants a second life.
        /// </summary>
        [Fact]
        public void FinishedVideoGrantsTheDialogsRewardOnce()
        {
            using (Player p = OnMapWantingALife())
            {
                p.Command("tap " + WatchVideo);
                p.Run(3);
                Assert.Equal(3, GameInfoManager.CreateInstance().lifeAmount);
                Assert.Null(Shown("PurchaseLifeWithNoCoins(Clone)"));
            }
        }

        /// <summary>
        /// After the first video, OK closes the success dialog and Life reopens the offer; the
        /// second video takes lives from 3 to 4, and each result is read straight after its tap,
        /// with no Run.
        /// </summary>
        [Fact]
        public void TheLivesDialogShownAgainGrantsASecondVideo()
        {
            using (Player p = OnMapWantingALife())
            {
                p.Command("tap " + WatchVideo);
                Assert.Equal(3, GameInfoManager.CreateInstance().lifeAmount);
                p.Command("tap CommonTipUI/PurchaseLifeSuccessd(Clone)/Dialog/OkButton");
                p.Command("tap Canvas/MapTop/Life");
                p.Command("tap " + WatchVideo);
                Assert.Equal(4, GameInfoManager.CreateInstance().lifeAmount);
                Assert.Null(Shown("PurchaseLifeWithNoCoins(Clone)"));
            }
        }

        /// <summary>
        /// With the AdMob video gone, a skipped Unity Ads result leaves 2 lives, a count of 0 and
        /// the dialog still open, so the next tap reuses that dialog; a finished result gives 3
        /// lives and a count of 1.
        /// </summary>
        [Fact]
        public void UnityVideoSkippedFailsAndOnlyFinishedOnesCountTowardsTheDailyLimit()
        {
            using (Player p = OnMapWantingALife())
            {
                NoAdMobVideo();
                Advertisement.NextResult = ShowResult.Skipped;
                p.Command("tap " + WatchVideo);
                Assert.Equal(2, GameInfoManager.CreateInstance().lifeAmount);
                Assert.Equal(0, GameInfoManager.CreateInstance().GetRewardVideoCount());
                Assert.NotNull(Shown("PurchaseLifeWithNoCoins(Clone)"));

                NoAdMobVideo();
                Advertisement.NextResult = ShowResult.Finished;
                p.Command("tap " + WatchVideo);
                Assert.Equal(3, GameInfoManager.CreateInstance().lifeAmount);
                Assert.Equal(1, GameInfoManager.CreateInstance().GetRewardVideoCount());
            }
        }

        /// <summary>
        /// Each block makes its own Player; in the second, after PlayedRewardVideoOnce the count
        /// reads 1 and willPlayRewardVideo holds again.
        /// </summary>
        [Fact]
        public void DailyLimitOfVideosStartsAgainTheNextDay()
        {
            // Ten today: no video is offered.
            using (Player p = OnMap(8, "0", GameInfoDefine.RewardVideoCount, "10", GameInfoDefine.RewardVideoPlayedTimeStamp, DateTime.Today.ToString()))
            {
                GameInfoManager info = GameInfoManager.CreateInstance();
                Assert.False(info.willPlayRewardVideo());
                Assert.False(AdManager.Instance().IsRewardVideoReady());
                Assert.Equal(10, info.GetRewardVideoCount());
            }
            // Ten yesterday: a new day, a new count.
            using (Player p = OnMap(8, "0", GameInfoDefine.RewardVideoCount, "10", GameInfoDefine.RewardVideoPlayedTimeStamp, DateTime.Today.AddDays(-1).ToString()))
            {
                GameInfoManager info = GameInfoManager.CreateInstance();
                Assert.True(AdManager.Instance().IsRewardVideoReady());
                Assert.Equal(0, info.GetRewardVideoCount());
                info.PlayedRewardVideoOnce();
                Assert.Equal(1, info.GetRewardVideoCount());
                Assert.True(info.willPlayRewardVideo());
            }
        }

        [Fact]
        public void PacedInterstitialIsRequestedAtLevelStartAndShownOnLeaving()
        {
            using (Player p = OnMap(8, "0", "NextShowAdLevel", "2", "PlayedLevelCounts", "1"))
            {
                // The app-start ad showed when Play was tapped.
                Assert.False(AdmobInteritialAdManager.Instance().StartAd.isLoaded());
                StartLevel(p, 9);
                Assert.Equal("2", ArchiveManager.GetString("PlayedLevelCounts"));

                GameController.Instance.ShowQuitGame(false);
                p.Run(3);
                Assert.Contains("EndGame_Interstitial Admob Ad Show|", AppsFlyer.Events);
                Assert.Contains("Ad Impressions|Stop Playing Admob Ad Show||0", GoogleAnalyticsV4.Events);
                // A shown ad starts the count again towards a new target of 2 or 3.
                Assert.Equal("0", ArchiveManager.GetString("PlayedLevelCounts"));
                Assert.InRange(int.Parse(ArchiveManager.GetString("NextShowAdLevel")), 2, 3);
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void PayingUserSeesNoInterstitial()
        {
            using (Player p = OnMap(8, "1", "NextShowAdLevel", "2", "PlayedLevelCounts", "1"))
            {
                // The app-start ad stays unshown when Play is tapped.
                Assert.True(AdmobInteritialAdManager.Instance().StartAd.isLoaded());
                StartLevel(p, 9);
                GameController.Instance.ShowQuitGame(false);
                p.Run(3);
                Assert.Empty(AppsFlyer.Events);
                Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void WhichLevelStartsGetAnInterstitial()
        {
            // highest passed, level played, played count, target -> shown on leaving
            var cases = new[]
            {
                Tuple.Create(3, 4, "0", "0", false),   // still learning
                Tuple.Create(5, 6, "0", "0", true),    // the first level after the learning ones
                Tuple.Create(8, 9, "0", "3", false),   // one level played of three
                Tuple.Create(8, 9, "3", "3", true),    // the count stays on its target until an ad shows
                Tuple.Create(14, 15, "0", "3", true),
                Tuple.Create(20, 21, "0", "3", true),  // every level from 15 on
            };
            // Each case gets a fresh Player and fresh saved values, so counts left by one case
            // never reach the next.
            foreach (var c in cases)
            {
                using (Player p = OnMap(c.Item1, "0", "PlayedLevelCounts", c.Item3, "NextShowAdLevel", c.Item4))
                {
                    StartLevel(p, c.Item2);
                    GameController.Instance.ShowQuitGame(false);
                    p.Run(3);
                    // Comparing the expectation with Contains also fails when an ad shows where
                    // none is expected; c.ToString() names the case in the failure, as (8, 9, 0,
                    // 3, False).
                    Assert.True(c.Item5 == AppsFlyer.Events.Contains("EndGame_Interstitial Admob Ad Show|"), c.ToString());
                }
            }
        }

        /// <summary>
        /// The first assert reads IsShowing before the dialog opens, so a hidden banner must
        /// already be stored on the map for a non-paying player at level 6; closing hides it, and
        /// reopening shows it again and records the AppsFlyer event.
        /// </summary>
        [Fact]
        public void ExitDialogShowsTheBannerAndHidesItOnClose()
        {
            using (Player p = OnMap(6, "0"))
            {
                Assert.False(Banner().IsShowing);
                Assert.NotNull(OpenExitDialog(p));
                Assert.True(Banner().IsShowing);
                p.Command("tap CommonTipUI/ExitConfirmTipUI/Background/CloseButton");
                Assert.Null(Shown("ExitConfirmTipUI"));
                Assert.False(Banner().IsShowing);

                Assert.NotNull(OpenExitDialog(p));
                Assert.True(Banner().IsShowing);
                Assert.Contains("QuitGame_banner_InGame Admob Ad Show|", AppsFlyer.Events);
            }
        }

        /// <summary>
        /// Only the end of each show text is checked, so after Escape the banner line and its
        /// AppsFlyer event must be the last lines recorded, and after closing the hidden line must
        /// be last.
        /// </summary>
        [Fact]
        public void QuitDialogInALevelListsTheBannerShownThenHiddenOnClose()
        {
            using (Player p = OnMap(8, "0"))
            {
                StartLevel(p, 9);
                p.Command(Example.Program.Hint());
                p.Command("show");
                p.Command("key Escape");
                Assert.EndsWith("ad admob banner shown\nappsflyer QuitGame_banner_InGame Admob Ad Show|\n", p.Command("show"));
                p.Command("tap UICamera/GameCanvas/QuitGameTipUI/m_CloseButton");
                Assert.EndsWith("ad admob banner hidden\n", p.Command("show"));
            }
        }

        [Fact]
        public void NoBannerForNewOrPayingPlayers()
        {
            // Highest level 5 with buy sign "0", then level 9 with "1": in both cases the exit
            // dialog still opens on Escape, but no banner is shown.
            foreach (Tuple<int, string> c in new[] { Tuple.Create(5, "0"), Tuple.Create(9, "1") })
            {
                using (Player p = OnMap(c.Item1, c.Item2))
                {
                    p.Command("key Escape");
                    string show = p.Command("show");
                    Assert.Contains("dialog ExitConfirmTipUI", show);
                    Assert.DoesNotContain("banner shown", show);
                }
            }
        }
    }
}
