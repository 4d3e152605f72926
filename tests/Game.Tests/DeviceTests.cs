/*
 * Checks what the game asks of the platform by reading AndroidJavaObject.Calls, a log of call
 * strings that tests clear before each step and search by prefix. Notification scheduling, the
 * language picked at boot and quitting from the map are each driven through a Player, either
 * booted fresh or placed on the map with Player.OnMap.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // Notifications, Chinese by country and quitting from the map, on the device stand-in's call
    // log.
    public class DeviceTests
    {
        /// <summary>
        /// Prefix of every notification call in the log; each entry continues with the method name
        /// and its arguments.
        /// </summary>
        const string Notifications = "com.qualabex.UnityNotificationManager.";

        [Fact]
        public void SpendingALifeSchedulesTheLivesFullNotification()
        {
            // 3 lives, 16:30 into the next one: 3:30 left.
            using (Player p = Player.OnMap(10, "LifeAmount", "3", "LifeCheckedTimeStamp", DateTime.Now.ToString(),
                "LifeCountDownMinuteDiff", "16", "LifeCountDownSecondDiff", "30"))
            {
                // Notices on, so the game is allowed to schedule.
                PlayerPrefs.SetInt(CommonDefine.NOTICE, 1);
                // Cleared so only the calls made by this SpendLives are checked.
                AndroidJavaObject.Calls.Clear();
                GameInfoManager.CreateInstance().SpendLives(1);

                // 210 s, then 20 minutes for each further missing life: 210 + 2 * 1200.
                Assert.Contains(Notifications + "CancelNotification(2)", AndroidJavaObject.Calls);
                // Id 2 is cancelled and then set again; 2610000 ms is (210 + 2 × 1200) s = 2610 s.
                Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith(Notifications + "SetNotification(False, 0, 2, 2610000,"));

                AndroidJavaObject.Calls.Clear();
                GameInfoManager.CreateInstance().AddLivesToFull();
                // Filling the lives only cancels id 2 and schedules nothing.
                Assert.Equal(new[] { Notifications + "CancelNotification(2)" }, AndroidJavaObject.Calls.Where(c => c.StartsWith(Notifications)));

                PlayerPrefs.SetInt(CommonDefine.NOTICE, 0);
                AndroidJavaObject.Calls.Clear();
                GameInfoManager.CreateInstance().SpendLives(1);
                // With notices off, spending a life makes no notification call at all, not even a
                // cancel.
                Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.StartsWith(Notifications));
            }
        }

        [Fact]
        public void PauseOnTheMapSchedulesTheReturnReminder()
        {
            using (Player p = Player.OnMap(3))
            {
                p.Command("show");
                p.Command("pause");
                p.Command("resume");
                // Below the spinner's level: the next chest level's reminder, an hour on, daily;
                // going away and coming back each schedule it.
                string reminder = "device " + Notifications + "SetNotification(True, 86400000, 4, 3600000,";
                // Exactly two such lines, so neither pause nor resume schedules the reminder more
                // than once.
                Assert.Equal(2, p.Command("show").Split('\n').Count(l => l.StartsWith(reminder)));
            }
        }

        [Fact]
        public void ChineseDevicePicksChineseUnlessTheCountryIsHongKong()
        {
            // Both variables are read at boot; finally clears them so later tests boot with
            // defaults.
            Environment.SetEnvironmentVariable("DEVICE_LANGUAGE", "ChineseTraditional");
            try
            {
                foreach (var (country, language) in new[] { ("TW", "CN(TW)"), ("HK", "EN") })
                {
                    Environment.SetEnvironmentVariable("DEVICE_COUNTRY", country);
                    using (Player p = new Player())
                    {
                        p.Run(0.1f);
                        // TW picks CN(TW) while HK falls back to EN; the choice is already saved
                        // 0.1 s into the boot.
                        Assert.Equal(language, PlayerPrefs.GetString(LanguageUtils.CURRENT_LANGUAGE));
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_LANGUAGE", null);
                Environment.SetEnvironmentVariable("DEVICE_COUNTRY", null);
            }
        }

        [Fact]
        public void QuitOnTheMapClosesTheApp()
        {
            using (Player p = Player.OnMap(10))
            {
                // Escape on the map opens the exit confirmation.
                p.Command("key Escape");
                p.Command("show");
                p.Command("tap CommonTipUI/ExitConfirmTipUI/Background/QuitButton");
                p.Run(4f);
                // Within 4 s of the quit tap, a Quit call on the current activity appears in the
                // device log.
                Assert.Contains("device com.unity3d.player.UnityPlayer.currentActivity.Quit()\n", p.Command("show"));
            }
        }
    }
}
