// The map's events with their own clocks: the daily spinner, level rush and gift
// boxes, the win streak and the daily lucky chest. Saved times are set relative to the device clock.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    public class EventsTests
    {
        /// <summary>
        /// A player whose highest passed level (and whatever preset sets) is in place before the
        /// boot, on the map after Play. The store's object is made at the start, as the Loading
        /// scene has it.
        /// </summary>
        internal static Player Map(int highest, Action<Player> preset = null)
        {
            Player p = new Player(boot: false);
            ArchiveManager.SetString("HighestPassedLevel", highest.ToString());
            if (preset != null)
            {
                preset(p);
            }
            Boot(p);
            return p;
        }

        internal static void Boot(Player p)
        {
            Example.Program.Start();
            p.Run(2);
            p.Command("tap LoadingConfig/PlayButton");
            Assert.NotNull(MapTopPanelControl.Instance);
        }

        static string Now(double hours)
        {
            return DateTime.Now.AddHours(hours).ToString();
        }

        // A level rush running now keeps the map from opening a new one.
        internal static void NoNewRush(Player p)
        {
            ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, Now(10));
        }

        // Boxes on 43 and 48 (from highest 40), for the next 30 hours.
        static void RushOn43And48()
        {
            Assert.Equal("43", ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL));
            Assert.Equal("48", ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL));
            DateTime end = Convert.ToDateTime(ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME));
            Assert.InRange((end - DateTime.Now).TotalHours, 29.9, 30.01);
        }

        static int Stock()
        {
            GameInfoManager info = GameInfoManager.CreateInstance();
            return info.coinAmount + PropsConfig.Instance.m_PropsList.Sum(prop => info.GetToolAmount(prop.propsId.ToString()));
        }

        [Fact]
        public void DailySpinnerGrantsAPrizeThenCountsDown18Hours()
        {
            using (Player p = Map(6, NoNewRush))
            {
                DailySpinnerButton button = MapTopPanelControl.Instance.GetDailySpinnerButton();
                Assert.Equal("Free", button.mCountdownText.text);
                int before = Stock();

                p.Command("tap Canvas/MapTop/DailySpinner");
                p.Command("tap DailySpinner(Clone)/StopButton");
                p.Run(12);

                Assert.True(Stock() > before);
                Text next = UnityEngine.Object.FindObjectOfType<DailySpinnerControl>().mNextSpinTime;
                Example.Program.Tap("DailySpinner(Clone)/Reward/ClaimButton");
                Assert.Equal("18:00:00", next.text);
                Assert.NotEqual("", ArchiveManager.GetString("LastClickDailySpinnerTime"));
                Assert.Equal(DailySpinnerButton.DailySpinnerButtonMode.Countdown, DailySpinnerButton.mCurrentMode);

                // One more spin a day for a rewarded video.
                before = Stock();
                p.Command("tap DailySpinner(Clone)/AdSpin/SpinButton");
                p.Command("tap DailySpinner(Clone)/StopButton");
                p.Run(12);
                Assert.True(Stock() > before);
                Assert.Equal("1", ArchiveManager.GetString("isAdRewardSpinnerUse"));
                p.Command("tap DailySpinner(Clone)/CloseButton");
                Assert.Empty(UnityEngine.Object.FindObjectsOfType<RewardControl>());

                // The map opens the same spinner after a level and waits for it to close.
                bool closed = false;
                button.DailySpinnerAutoOpen(() => closed = true);
                p.Run(3);
                p.Command("tap DailySpinner(Clone)/CloseButton");
                Assert.True(closed);
            }
        }

        [Fact]
        public void SpinnerWhoseCountdownEndsWhileOpenSpinsAndGivesOnlyWhenStopped()
        {
            using (Player p = Map(6, NoNewRush))
            {
                // The countdown follows the device clock: two to three seconds are left.
                ArchiveManager.SetString("LastClickDailySpinnerTime", DateTime.Now.AddHours(-18).AddSeconds(3).ToString());
                MapTopPanelControl.Instance.GetDailySpinnerButton().UpdateStatus();
                Assert.Equal(DailySpinnerButton.DailySpinnerButtonMode.Countdown, DailySpinnerButton.mCurrentMode);
                p.Command("tap Canvas/MapTop/DailySpinner");
                System.Threading.Thread.Sleep(3500);
                p.Run(3);
                Assert.Equal(DailySpinnerButton.DailySpinnerButtonMode.Free, DailySpinnerButton.mCurrentMode);
                Assert.Equal(0, Stock());

                p.Command("tap DailySpinner(Clone)/StopButton");
                p.Run(12);
                Assert.True(Stock() > 0);
            }
        }

        [Fact]
        public void SpinnerButtonFollowsTheLevelAndTheLastSpin()
        {
            using (Player p = Map(5, NoNewRush))
            {
                DailySpinnerButton button = MapTopPanelControl.Instance.GetDailySpinnerButton();
                Assert.Equal("Locked", button.mCountdownText.text);
                Assert.Equal(DailySpinnerButton.DailySpinnerButtonMode.Locked, DailySpinnerButton.mCurrentMode);

                ArchiveManager.SetString("HighestPassedLevel", "6");
                string today = DateTime.Now.ToShortDateString();
                var cases = new[]
                {
                    (click: Now(-17), adDay: "", used: "", mode: DailySpinnerButton.DailySpinnerButtonMode.Countdown),
                    (click: Now(-19), adDay: "", used: "", mode: DailySpinnerButton.DailySpinnerButtonMode.Free),
                    // Today's video spin granted and not yet used; then used.
                    (click: Now(-1), adDay: today, used: "0", mode: DailySpinnerButton.DailySpinnerButtonMode.Free),
                    (click: Now(-1), adDay: today, used: "1", mode: DailySpinnerButton.DailySpinnerButtonMode.Countdown),
                };
                foreach (var c in cases)
                {
                    ArchiveManager.SetString("LastClickDailySpinnerTime", c.click);
                    ArchiveManager.SetString("LastAdRewardSpinnerTime", c.adDay);
                    ArchiveManager.SetString("isAdRewardSpinnerUse", c.used);
                    button.UpdateStatus();
                    Assert.Equal(c.mode, DailySpinnerButton.mCurrentMode);
                }
                ArchiveManager.SetString("LastClickDailySpinnerTime", Now(-17));
                ArchiveManager.SetString("LastAdRewardSpinnerTime", "");
                button.UpdateStatus();
                Assert.InRange(DailySpinnerButton.mTimeSpan.TotalMinutes, 59, 61);

                // A countdown that ends with the button on screen makes it clickable again.
                ArchiveManager.SetString("LastClickDailySpinnerTime", DateTime.Now.AddHours(-18).AddSeconds(3).ToString());
                button.UpdateStatus();
                System.Threading.Thread.Sleep(3500);
                p.Run(2);
                Assert.Equal(DailySpinnerButton.DailySpinnerButtonMode.Free, DailySpinnerButton.mCurrentMode);
                Assert.True(button.effects.activeSelf);
            }
        }

        [Fact]
        public void LevelRushPlacesTwoBoxesAheadAndTheFirstOpensWhenReached()
        {
            using (Player p = Map(40))
            {
                // Out of the Christmas season the rush starts when its dialog closes.
                if (!LevelRushManager.isSantaGiftTime)
                {
                    p.Command("tap CommonTipUI/LevelRushTip/Anim/ContinueBtn");
                }
                RushOn43And48();
                // The box shows its countdown once its shine and fade have played; in the season,
                // once Santa has flown by and dropped the socks.
                p.Run(LevelRushManager.isSantaGiftTime ? 10 : 3);
                Assert.Matches(@"^(29|30):\d\d:\d\d$", GameObject.Find("LevelStarBtn43").GetComponentInChildren<GiftBoxControl>().mTimeText.text);

                // Level 43 reached: its box opens on the map and the gift is granted.
                ArchiveManager.SetString("HighestPassedLevel", "43");
                int before = Stock();
                p.Restart(boot: false);
                Boot(p);
                Assert.Equal("1", ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL_CLICKED));
                Assert.True(Stock() > before || ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_HASSEND) == "send");
                Assert.Contains("popup GiftReward(Clone)", p.Command("show"));

                // The box drops and opens (its clips' events end each step), then the player claims.
                p.Run(3);
                p.Command("tap CommonTipUI/GiftReward(Clone)/GiftBox3/ClaimButton");
                p.Run(2);
                Assert.Null(GameObject.Find("CommonTipUI/GiftReward(Clone)"));
            }
        }

        [Fact]
        public void EndedLevelRushOffersARejoinForAVideo()
        {
            using (Player p = Map(40, _ =>
            {
                ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, Now(-10));
                ArchiveManager.SetString(CommonDefine.GIFTBOX1_LEVEL, "38");
                ArchiveManager.SetString(CommonDefine.GIFTBOX2_LEVEL, "43");
            }))
            {
                p.Command("tap CommonTipUI/LevelRushRejoinTip/Anim/OperateBtns/RejoinBtn");
                Assert.Null(GameObject.Find("CommonTipUI/LevelRushRejoinTip"));
                RushOn43And48();
                Assert.False(LevelRushManager.CanShowLevelRushEndDialog());
            }
        }

        [Fact]
        public void LevelRushRulesForANewRushAndTheRejoinOffer()
        {
            using (Player p = new Player(boot: false))
            {
                ArchiveManager.SetString("HighestPassedLevel", "40");
                Assert.True(LevelRushManager.NeedShowNewLevelRush());
                Assert.False(LevelRushManager.CanShowLevelRushEndDialog());

                // Running: no new rush, no rejoin.
                ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, Now(5));
                Assert.False(LevelRushManager.NeedShowNewLevelRush());
                Assert.NotEqual(LevelRushManager.LevelRushType.NotLevelRush, LevelRushManager.IsChristmasLevelRush());
                // Ended 10 h ago with box 2 not reached: rejoin once, no new rush for 90 h.
                ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, Now(-10));
                ArchiveManager.SetString(CommonDefine.GIFTBOX2_LEVEL, "48");
                Assert.True(LevelRushManager.CanShowLevelRushEndDialog());
                Assert.False(LevelRushManager.NeedShowNewLevelRush());
                ArchiveManager.SetBoolean("has_show_Rejoin_dialog", true);
                Assert.False(LevelRushManager.CanShowLevelRushEndDialog());
                // Box 2 passed, or past level 271: no rejoin.
                ArchiveManager.SetBoolean("has_show_Rejoin_dialog", false);
                ArchiveManager.SetString("HighestPassedLevel", "48");
                Assert.False(LevelRushManager.CanShowLevelRushEndDialog());
                ArchiveManager.SetString(CommonDefine.GIFTBOX2_LEVEL, "300");
                ArchiveManager.SetString("HighestPassedLevel", "272");
                Assert.False(LevelRushManager.CanShowLevelRushEndDialog());
                // 90 h after the end a new rush may start.
                ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, Now(-91));
                Assert.True(LevelRushManager.NeedShowNewLevelRush());

                // Box levels skip a gold level: 37 + 3 = 40 is one, so 41 and 46.
                ArchiveManager.SetString("HighestPassedLevel", "37");
                LevelRushManager.SetLevelRushLevelId();
                Assert.Equal("41", ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL));
                Assert.Equal("46", ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL));
            }
        }

        [Fact]
        public void DailyLuckyChestOpensOnceADayForAVideo()
        {
            using (Player p = Map(5, _ =>
            {
                NoNewRush(null);
                ArchiveManager.SetTime("LastDailyTreasureChestTime", CommonUtil.GetTimeStamps() - 24L * 3600 * 1000);
            }))
            {
                Assert.Equal(5, CommonDefine.EnterGameHighestPassedLevel);
                int before = Stock();
                string unlimited = ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME);
                p.Run(2);
                Assert.NotNull(GameObject.Find("DailyTreasureChest(Clone)"));

                p.Command("tap DailyTreasureChest(Clone)/Content/BtnContent/WatchVideoButton");
                Assert.True(Stock() > before || ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME) != unlimited);
                p.Command("tap DailyTreasureChest(Clone)/Content/BtnContent/ClaimButton");
                Assert.Null(GameObject.Find("DailyTreasureChest(Clone)"));

                // Once a day: the next start the same day shows none.
                new GameObject("DailyMissionManager").AddComponent<DailyMissionManager>();
                p.Run(2);
                Assert.Null(GameObject.Find("DailyTreasureChest(Clone)"));
            }
        }

        // A win-streak event on the server, from level 3 on, between two times (hours from now).
        static GameServer.WinSkInfo Streak(long startHours, long endHours)
        {
            long now = CommonUtil.GetTimeStamps();
            return new GameServer.WinSkInfo { operType = "3", optiId = "5", opacId = "1", openLevel = "3",
                startTime = (now + startHours * 3600000L).ToString(), endTime = (now + endHours * 3600000L).ToString() };
        }

        static void EndLevel(Player p, int level, bool won)
        {
            GameData.Instance.currentLevelInfo = LevelConfig.Instance.GetLevelInfo(level);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
            p.Run(3);
            if (won)
            {
                ArchiveManager.SetString("HighestPassedLevel", level.ToString());
            }
            // What the settlement (or failure) dialog calls as it closes.
            GameController.Instance.UpdateLevelDateWhenCompleteForActs(won);
        }

        [Fact]
        public void WinStreakCountsWinsAndIsLostOnAFailure()
        {
            using (Player p = Map(2, q =>
            {
                q.Server.WinStreak = Streak(-24, 48);
                NoNewRush(q);
            }))
            {
                Assert.NotNull(GameObject.Find("CommonTipUI/CommonCanvas/WinStreakMainUI"));
                p.Run(1);
                // Its bird has swung in with a bubble.
                Assert.NotNull(GameObject.Find("CommonTipUI/CommonCanvas/WinStreakMainUI/Anim/Bird").transform.Find("BuddlePartice(Clone)"));
                Assert.Equal("0/7", UnityEngine.Object.FindObjectOfType<WinStreakEntrance>().mProgress.text);

                EndLevel(p, 3, true);
                Assert.Equal(1, WinStreakLevelActivities.Instance().LevelActData().GetWinedCount());
                // The next level starts with a rainbow fruit.
                Assert.Equal(PropsEffectType.ElimAnyColor, WinStreakLevelActivities.Instance().GetCurrentLevelPropsList().Single().effectType);
                // Its start dialog shows the streak's bar.
                CommonTipUI.Instance.ShowLevelTaskTip(LevelConfig.Instance.GetLevelInfo(4), "Game", null);
                p.Run(1);
                Assert.NotNull(GameObject.Find("CommonTipUI/LevelTaskTipUI(Clone)/WinStreak/Bg").GetComponent<Image>().sprite);

                EndLevel(p, 4, false);
                Assert.False(ES2.Exists("ws_data"));
                Assert.Empty(WinStreakLevelActivities.Instance().GetCurrentLevelPropsList());
            }
        }

        [Fact]
        public void WinStreakShowsOnTheNextLevelAndQuittingItLosesTheStreak()
        {
            GameServer.WinSkInfo running = Streak(-24, 48);
            using (Player p = Map(5, q =>
            {
                q.Server.WinStreak = running;
                NoNewRush(q);
                ES2.Save(LitJson.JsonMapper.ToJson(running), "ws_server_first_date");
                ES2.Save("{\"mWinStreakShowLevelId\":5,\"mWindCount\":2,\"mCurrentOptiId\":\"5\"}", "ws_data");
            }))
            {
                p.Command("tap CommonTipUI/CommonCanvas/WinStreakMainUI/Anim/CloseBtn");
                p.Command("tap LevelStarBtn6");
                // Two wins: two boosters on the start dialog's streak bar.
                Assert.Equal(2, GameObject.Find("CommonTipUI/LevelTaskTipUI(Clone)/WinStreak/Icons").transform.childCount);

                p.Command("tap CommonTipUI/LevelTaskTipUI(Clone)/PlayButton");
                p.Command(p.Command("hint").Trim());
                p.Run(5);
                p.Command("tap UICamera/GameCanvas/Menu/MenuButton");
                p.Command("tap UICamera/GameCanvas/Menu/MenuBg/MenuItems/FeedbackButton");
                p.Command("tap UICamera/GameCanvas/QuitGameTipUI/m_QuitButton");
                Assert.Equal("LevelMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.False(ES2.Exists("ws_data"));
            }
        }

        [Fact]
        public void WinStreakRejoinCosts25CoinsAndTheLadderGrowsWithWins()
        {
            GameServer.WinSkInfo ended = Streak(-72, -2);
            using (Player p = Map(2, q =>
            {
                q.Server.WinStreak = ended;
                NoNewRush(q);
                // The event as this device saved it when it ran.
                ES2.Save(LitJson.JsonMapper.ToJson(ended), "ws_server_first_date");
                GameInfoManager.CreateInstance().coinAmount = 30;
                ES2.Save("{\"mWinStreakShowLevelId\":3,\"mWindCount\":2,\"mCurrentOptiId\":\"5\"}", "ws_data");
            }))
            {
                // Ended two hours ago with a streak never rejoined: the rejoin offer opens.
                Assert.False(WinStreakLevelActivities.Instance().IsInAct());
                p.Command("tap CommonTipUI/CommonCanvas/WinStreakRejoinUI/Anim/RejoinBtn");
                Assert.Equal(5, GameInfoManager.CreateInstance().coinAmount);
                Assert.True(WinStreakLevelActivities.Instance().IsInAct());
                // The offer is shown once, and the streak starts again from 0.
                Assert.True(WinStreakLevelActivities.Instance().LevelActData().mIsShowRejoinDialog);
                Assert.False(WinStreakLevelActivities.Instance().CanRejoinWSAct());

                var ladder = new[] { (0, 0), (1, 1), (2, 2), (3, 3), (4, 4), (5, 5), (6, 6), (9, 6) };
                foreach (var (wins, count) in ladder)
                {
                    WinStreakLevelActivities.Instance().UpdateLocalDate(new WinStreakLevelItem(10, wins, "5"));
                    var props = WinStreakLevelActivities.Instance().GetCurrentLevelPropsList();
                    Assert.Equal(count, props == null ? 0 : props.Count);
                }
                Assert.Contains(WinStreakLevelActivities.Instance().GetCurrentLevelPropsList(), prop => prop.effectType == PropsEffectType.AddMoves);
            }
        }
    }
}
