/*
 * Tests the services that startup runs: the user-id sync with the server, Facebook login and
 * logout, the daily common-config fetch, the stored event upload, analytics events and timings,
 * and the achievement share. Boot lets each test place saved values and server state before
 * Example.Program.Start, then runs three simulated seconds. OnMap builds on Boot to reach the map
 * with no event dialog in the way. Requests copies the server's request log under its lock.
 * Restart followed by Run shows what a second start does with the state the first one left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    /// <summary>
    /// The server sync, the Facebook login, the common config, the event log,
    /// analytics and the achievement share, from the loading screen as the start shows it.
    /// </summary>
    public class ServicesTests
    {
        // A player whose saved state is put in place before the game starts.
        static Player Boot(Action<Player> before)
        {
            // boot: false holds back the game's start until the callback has set saved values and
            // server state.
            Player p = new Player(boot: false);
            before(p);
            Example.Program.Start();
            // Three simulated seconds let the loading screen's requests finish.
            p.Run(3);
            return p;
        }

        static List<string> Requests(Player p)
        {
            // The copy is taken under the list's lock, so a request recorded meanwhile cannot
            // change the list during ToList.
            lock (p.Server.Requests)
            {
                return p.Server.Requests.ToList();
            }
        }

        static BaseTipUI Dialog(string name)
        {
            // FindObjectsOfType returns active objects only. Dialogs are matched by name prefix
            // because instances carry a (Clone) suffix.
            return UnityEngine.Object.FindObjectsOfType<BaseTipUI>().FirstOrDefault(d => d.name.StartsWith(name));
        }

        // On the map with this highest passed level; the level rush is over, so no event dialog
        // opens.
        static Player OnMap(int highest)
        {
            Player p = Boot(q =>
            {
                ArchiveManager.SetString(GameInfoDefine.HighestPassedLevel, highest.ToString());
                // An end time 31 hours in the past makes the level rush over, and the rejoin flag
                // keeps that dialog from opening as well.
                ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, DateTime.Now.AddHours(-31).ToString());
                ArchiveManager.SetBoolean("has_show_Rejoin_dialog", true);
            });
            // Play on the loading screen leads to the map, which the scene-name check confirms.
            p.Command("tap LoadingConfig/PlayButton");
            Assert.Equal("LevelMap", SceneManager.GetActiveScene().name);
            return p;
        }

        static string ShareText()
        {
            AchievementShareUI ui = UnityEngine.Object.FindObjectOfType<AchievementShareUI>();
            // Returns null when the share UI is missing or inactive, so tests can assert that it
            // is closed. Otherwise returns the text of its first Text child.
            return ui != null && ui.gameObject.activeInHierarchy ? ui.GetComponentInChildren<UnityEngine.UI.Text>().text : null;
        }

        [Fact]
        public void StartSyncsTheUserIdThenSendsTheQueuedUpload()
        {
            using (Player p = Boot(q =>
            {
                // The saved device key matches server user u1, so the start-up sync returns u1
                // along with its BuySign.
                ArchiveManager.SetString("devi_primarykey", "dev-1");
                q.Server.Users["u1"] = new GameServer.User { UserId = "u1", DeviceId = "dev-1", BuySign = "1" };
            }))
            {
                Assert.Equal("u1", UserManager.Instance.UserId);
                Assert.Equal("1", UserManager.Instance.BuySign);
                // The event upload that SendDottingEvent asked for before the id came is sent after.
                List<string> requests = Requests(p);
                // There is exactly one sync, the upload follows it, and once sent the local event
                // store is empty.
                Assert.True(requests.IndexOf("syncUserData.do") < requests.IndexOf("userEeventInfo.do"));
                Assert.Equal(1, requests.Count(r => r == "syncUserData.do"));
                Assert.Null(EventItemUtil.GetInstance().GetEventItemInfoFromLocal());

                // A paying user gets no ads from the next start on.
                p.Restart();
                p.Run(3);
                Assert.Null(UnityEngine.Object.FindObjectOfType<AdManager>());
            }
        }

        [Fact]
        public void ServerErrorOrNoAnswerFailsTheQueuedRequests()
        {
            // The server answers an error code, or is not there at all.
            foreach (Action<Player> server in new Action<Player>[] { q => q.Server.ForcedResultCode = "500", q => q.Server.Stop() })
            {
                // Each server variant gets a fresh boot, so the first variant's state does not
                // reach the second.
                using (Player p = Boot(server))
                {
                    // With no answer the user id stays empty, the upload waiting for it never goes
                    // out, and the id request is not left marked as in progress.
                    Assert.Equal(string.Empty, UserManager.Instance.UserId);
                    Assert.DoesNotContain("userEeventInfo.do", Requests(p));
                    // SendDottingEvent's parked upload got the error: the events stay for the next start.
                    Assert.False(SendDottingEvent.IsSendDottingToServer);
                    Assert.NotNull(EventItemUtil.GetInstance().GetEventItemInfoFromLocal());
                    Assert.False(UserManager.Instance.isUserIdRequesting);
                }
            }
        }

        [Fact]
        public void FacebookLoginOnTheLoadingScreenGivesTheFirstLoginCoins()
        {
            using (Player p = Boot(q => { }))
            {
                // FACEBOOK_USER names the account the login takes. It is cleared in finally so
                // that a later tap, as in the next test, signs in nobody.
                Environment.SetEnvironmentVariable("FACEBOOK_USER", "fb-1");
                try
                {
                    p.Command("tap LoadingConfig/FbLogin/LoginButton");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
                }

                // The show command's output includes the login line for fb-1.
                Assert.Contains("facebook login fb-1\n", p.Command("show"));
                Assert.Equal("fb-1", UserManager.Instance.UUID);
                // The server's record for the synced user now carries the Facebook id.
                Assert.Equal("fb-1", p.Server.Users[UserManager.Instance.UserId].UUID);
                Assert.NotNull(Dialog("connect_success_get_coins"));
                Assert.Contains("FB Connect|Connection Success||0", GoogleAnalyticsV4.Events);

                p.Command("tap LoadingConfig/connect_success_get_coins(Clone)/OkButton");
                // Ok on the reward dialog raises coins from zero to 25 and starts the Game scene.
                Assert.Equal(25, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void CancelledLoginAndServerErrorTakeTheFailurePaths()
        {
            using (Player p = Boot(q => { }))
            {
                // Nobody signs in: the connecting dialog goes, the button stays for another try.
                p.Command("tap LoadingConfig/FbLogin/LoginButton");
                // With no account signed in, the authority step fails, the connecting dialog
                // closes, the button stays, and no user info is fetched.
                Assert.Contains("FB Connect|FB Authority|Failed|0", GoogleAnalyticsV4.Events);
                Assert.Null(Dialog("server_connecting"));
                Assert.False(LoginManager.Instance.IsLoginProgress);
                Assert.NotNull(GameObject.Find("LoadingConfig/FbLogin"));
                Assert.DoesNotContain("getUserInfo.do", Requests(p));

                // Signed in, but the server fails: the failure dialog, no account kept, no coins.
                p.Server.ForcedResultCode = "500";
                // The next login succeeds as fb-1, so the failure now comes only from the forced
                // 500.
                FBStandIn.LogInNextAs("fb-1");
                p.Command("tap LoadingConfig/FbLogin/LoginButton");
                Assert.NotNull(Dialog("connect_server_failed"));
                Assert.Equal(string.Empty, UserManager.Instance.UUID);
                p.Command("tap LoadingConfig/connect_server_failed(Clone)/CloseButton");
                Assert.Null(Dialog("connect_server_failed"));
                // After the dialog closes, coins stay at zero and the scene is still Loading.
                Assert.Equal(0, GameInfoManager.CreateInstance().coinAmount);
                Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void CoinsPromptOnTheMapLogsInAndTheMenuLogsOut()
        {
            using (Player p = OnMap(3))
            {
                // Coins won (as the daily spinner's reward gives them) prompt a login to keep them.
                GameInfoManager info = GameInfoManager.CreateInstance();
                // Adding coins and firing the coin-change event reproduces a reward. One second
                // later the login prompt is showing.
                info.AddCoinsWithEvent(10);
                info.ExpendCoinsChangedEvent(true, null);
                p.Run(1);
                Assert.True(Dialog("CoinsToLogin").IsShow);
                Assert.Contains("FB Connect|FB Login Show|Sync Coins Show|0", GoogleAnalyticsV4.Events);

                FBStandIn.LogInNextAs("fb-2");
                // Continuing logs in as fb-2. The first-login reward adds 25 to the 10 just won,
                // which gives 35.
                p.Command("tap CommonTipUI/CoinsToLogin/ContuineBtn");
                Assert.Null(Dialog("CoinsToLogin"));
                p.Command("tap CommonTipUI/connect_success_get_coins(Clone)/CloseButton");
                Assert.Equal(35, info.coinAmount);

                // The menu's Facebook item now opens the account, which logs out.
                p.Command("tap Canvas/BottomMenu/MenuBg/MenuItems/FacebookButton");
                // The account view shows the id after an FB: prefix. Logging out clears UUID and
                // ends the Facebook session.
                Assert.Equal("FB: fb-2", GameObject.Find("Canvas/UserloginInfo(Clone)/FBUserId").GetComponent<UnityEngine.UI.Text>().text);
                p.Command("tap Canvas/UserloginInfo(Clone)/LogoutButton");
                Assert.Equal(string.Empty, UserManager.Instance.UUID);
                Assert.False(FB.IsLoggedIn);
            }
        }

        [Fact]
        public void CommonConfigIsSavedAndFetchedOnceADay()
        {
            using (Player p = Boot(q =>
            {
                // The start saves these server values locally: lB1TCGS 12 as
                // key_int_level_for_gift, and pointLogSwitch 0 as a false log switch.
                q.Server.CommonConfig["lB1TCGS"] = "12";
                q.Server.CommonConfig["pointLogSwitch"] = "0";
            }))
            {
                Assert.Equal(12, ArchiveManager.GetInt("key_int_level_for_gift", 0));
                Assert.False(ArchiveManager.GetBoolean(CommonDefine.KEY_BOOL_LOG_SWITCH, true));
                // With the log switched off no event is kept.
                EventItemUtil.GetInstance().DeleteFromLocal(false);
                EventItemUtil.GetInstance().SaveEventItemToLocal("3");
                Assert.Null(EventItemUtil.GetInstance().GetEventItemInfoFromLocal());

                // A second start on the same day does not fetch again, so only one request is ever
                // made.
                p.Restart();
                p.Run(3);
                Assert.Equal(1, Requests(p).Count(r => r == "generalAttribute.do"));
            }
        }

        [Fact]
        public void FailedFetchIsRetriedAtTheNextStart()
        {
            using (Player p = Boot(q => q.Server.ForcedResultCode = "500"))
            {
                // A failed fetch stores no sync time, so the value reads 0 and the next start
                // fetches again and saves 7.
                Assert.Equal(0L, ArchiveManager.GetTimeByStamps(CommonDefine.LAST_SYNC_COMMON_CONFIG));
                p.Server.ForcedResultCode = null;
                p.Server.CommonConfig["lB1TCGS"] = "7";
                p.Restart();
                p.Run(3);
                Assert.Equal(2, Requests(p).Count(r => r == "generalAttribute.do"));
                Assert.Equal(7, ArchiveManager.GetInt("key_int_level_for_gift", 0));
            }
        }

        [Fact]
        public void StoredEventsAreUploadedAtStartAndKeptOnError()
        {
            using (Player p = Boot(q =>
            {
                // Setting the id in advance lets the upload run at start. With the forced 500 it
                // fails, and the two saved events plus the start's own stay stored: three in all.
                UserManager.Instance.UserId = "u1";
                EventItemUtil.GetInstance().SaveEventItemToLocal("5");
                EventItemUtil.GetInstance().SaveEventItemToLocal("6");
                q.Server.ForcedResultCode = "500";
            }))
            {
                Assert.Empty(p.Server.Events);
                Assert.Equal(3, EventItemUtil.GetInstance().GetEventItemInfoFromLocal().eventList.Count);

                p.Server.ForcedResultCode = null;
                p.Restart();
                p.Run(3);
                // The two stored, the failed start's and this start's "1" (app opened).
                Assert.Equal(new[] { "5", "6", "1", "1" }, p.Server.Events.Select(e => (string)e["category"]).ToArray());
                Assert.Null(EventItemUtil.GetInstance().GetEventItemInfoFromLocal());
            }
        }

        [Fact]
        public void LoginButtonShownIsTrackedAndANewDaySendsYesterdaysActiveTime()
        {
            using (Player p = Boot(q =>
            {
                // Active time dated yesterday makes this start a new day. The stored 7 and the
                // passed level 3 reach analytics as 7000 and 3000.
                ArchiveManager.SetDateTimeTicks(CommonDefine.USER_ACTIVE_ACTIVETIME, DateTime.Today.AddDays(-1).Ticks);
                ArchiveManager.SetString(CommonDefine.USER_ACTIVE_TOTALTIMESPEEDED, "7");
                ArchiveManager.SetString(GameInfoDefine.HighestPassedLevel, "3");
            }))
            {
                Assert.Contains("FB Connect|FB Login Show|FB Connect Show|0", GoogleAnalyticsV4.Events);
                Assert.Equal(new[] { "Active User|7000|Active Time|Day 0", "Active User|3000|Play Games|Day 0" }, GoogleAnalyticsV4.Timings.ToArray());

                // Once a day only.
                p.Restart();
                p.Run(3);
                Assert.Empty(GoogleAnalyticsV4.Timings);
            }
        }

        [Fact]
        public void BeatingABossOffersTheShareWhichGoesToFacebook()
        {
            using (Player p = OnMap(15))
            {
                // Level 16 is started from a highest of 15 by loading the Game scene directly, not
                // through the map's buttons.
                GameData.Instance.currentLevelInfo = LevelConfig.Instance.GetLevelInfo(16);
                SceneManager.LoadScene("Game");
                p.Run(3);
                // The debug overlay's one-tap win plays the level's end.
                ApplicationConfig.debugEnabled = true;
                GUI.QueueClick("\u4e00\u952e\u8fc7\u5173");
                p.Run(1);
                // Debugging stays on only for the click. The level's end then plays out over 15
                // seconds with the share dialog showing.
                ApplicationConfig.debugEnabled = false;
                p.Run(15);
                Assert.Equal("Little Roar defeated", ShareText());

                // Share posts one entry ending in the achievement text, closes the UI and marks
                // the level's share as done.
                p.Command("tap CommonTipUI/AchievementShareUI(Clone)/Content/BtnContent/ShareBtn");
                Assert.Single(FBStandIn.Shares);
                Assert.EndsWith("|Little Roar defeated", FBStandIn.Shares[0]);
                Assert.Null(ShareText());
                Assert.True(FBAchievementShareControl._instance.IsLevelShowDone());
            }
        }

        [Fact]
        public void OnlyAWinWithAnAchievementOpensTheShareAndCloseDropsIt()
        {
            using (Player p = OnMap(15))
            {
                FBAchievementShareControl share = FBAchievementShareControl._instance;
                // A loss drops the achievement the level's end set.
                share.SetAchievementShareType(FBAchievementShareControl.AchievementShareType.Roar_Defeat);
                share.AddPlayLevelTime(false);
                share.AddPlayLevelTime(true);
                p.Run(1);
                Assert.Null(ShareText());
                // Fewer than 5 moves left is no achievement.
                share.SetAchievementShareType(4);
                share.AddPlayLevelTime(true);
                p.Run(1);
                Assert.Null(ShareText());

                // With 14, the next win opens the share with the text Won with 10 moves to spare.
                share.SetAchievementShareType(14);
                share.AddPlayLevelTime(true);
                p.Run(1);
                Assert.Equal("Won with 10 moves to spare", ShareText());
                // Close posts nothing. A further win with no new achievement opens nothing, so
                // closing also dropped the achievement.
                p.Command("tap CommonTipUI/AchievementShareUI(Clone)/Content/CloseBtn");
                Assert.Null(ShareText());
                Assert.Empty(FBStandIn.Shares);
                share.AddPlayLevelTime(true);
                p.Run(1);
                Assert.Null(ShareText());
            }
        }
    }
}
