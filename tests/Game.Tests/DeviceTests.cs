using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZalvoRo;

namespace Game.Tests
{
    // Jobs 49 (notifications), 46 (Chinese by country) and 22 (quitting from the map), on the
    // device stand-in's call log.
    public class DeviceTests
    {
        const string Notifications = "com.qualabex.UnityNotificationManager.";

        [Fact]
        public void SpendingALifeSchedulesTheLivesFullNotification()
        {
            // 3 lives, 16:30 into the next one: 3:30 left.
            using (Player p = Player.OnMap(10, "LifeAmount", "3", "LifeCheckedTimeStamp", DateTime.Now.ToString(),
                "LifeCountDownMinuteDiff", "16", "LifeCountDownSecondDiff", "30"))
            {
                PlayerPrefs.SetInt(CommonDefine.NOTICE, 1);
                AndroidJavaObject.Calls.Clear();
                GameInfoManager.CreateInstance().SpendLives(1);

                // 210 s, then 20 minutes for each further missing life: 210 + 2 * 1200.
                Assert.Contains(Notifications + "CancelNotification(2)", AndroidJavaObject.Calls);
                Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith(Notifications + "SetNotification(False, 0, 2, 2610000,"));

                AndroidJavaObject.Calls.Clear();
                GameInfoManager.CreateInstance().AddLivesToFull();
                Assert.Equal(new[] { Notifications + "CancelNotification(2)" }, AndroidJavaObject.Calls.Where(c => c.StartsWith(Notifications)));

                PlayerPrefs.SetInt(CommonDefine.NOTICE, 0);
                AndroidJavaObject.Calls.Clear();
                GameInfoManager.CreateInstance().SpendLives(1);
                Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.StartsWith(Notifications));
            }
        }

        [Fact]
        public void PauseOnTheMapSchedulesTheReturnReminder()
        {
            using (Player p = Player.OnMap(3))
            {
                AndroidJavaObject.Calls.Clear();
                EngineHost.ApplicationPause(true);
                p.Run(0.1f);
                // Below the spinner's level: the next chest level's reminder, an hour on, daily.
                Assert.Contains(AndroidJavaObject.Calls, c => c.StartsWith(Notifications + "SetNotification(True, 86400000, 4, 3600000,"));
            }
        }

        [Fact]
        public void ChineseDevicePicksChineseUnlessTheCountryIsHongKong()
        {
            try
            {
                using (new Player(boot: false))
                {
                    Application.systemLanguage = SystemLanguage.ChineseTraditional;
                    AndroidJavaObject.Answers["java.util.Locale.getDefault.getCountry"] = "TW";
                    LanguageUtils.InitLanguage();
                    Assert.Equal("CN(TW)", PlayerPrefs.GetString(LanguageUtils.CURRENT_LANGUAGE));

                    AndroidJavaObject.Answers["java.util.Locale.getDefault.getCountry"] = "HK";
                    LanguageUtils.InitLanguage();
                    Assert.Equal("EN", PlayerPrefs.GetString(LanguageUtils.CURRENT_LANGUAGE));
                }
            }
            finally
            {
                Application.systemLanguage = SystemLanguage.English;
            }
        }

        [Fact]
        public void QuitOnTheMapClosesTheApp()
        {
            using (Player p = Player.OnMap(10))
            {
                Input.PressKey(KeyCode.Escape);
                p.Run(1f);
                AndroidJavaObject.Calls.Clear();
                p.Command("tap CommonTipUI/ExitConfirmTipUI/Background/QuitButton");
                p.Run(4f);
                Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.Quit()", AndroidJavaObject.Calls);
            }
        }
    }
}
