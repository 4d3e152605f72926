/*
 * Schedules and cancels Android local notifications by calling static methods on a Java plugin
 * class through AndroidJavaClass, and reports notification activity to analytics.
 * PrepareNotification schedules the life-refill reminder from the remaining life timer.
 * PrepareEnterGameNotification cancels the near-level, spin and level-rush reminders, reports the
 * native show and click counts, then schedules them again. That choice depends on the highest
 * passed level, the stored last daily-spin time and a stored show counter. The counter is raised
 * by the analytics step, and its parity sets whether the spin or the near-level reminder comes
 * first; each repeats every two periods. Delays are given in seconds and turned into milliseconds
 * before reaching Java.
 */
using UnityEngine;
using System;
using ZalvoRo;
using I2.Loc;

class LocalNotification
{
    /// <summary>
    /// Archive key set to "1" when a near-level notification click is reported; while it is empty
    /// and the level is below 280, the entry flow uses the shorter first delay.
    /// </summary>
    private const string KEY_FIRTST_SHOWNEAR_NOTIFICATION="first_show_enterapp_notification";
    /// <summary>
    /// Archive key holding, as decimal text, a count of reported near-level or spin shows; its
    /// parity decides which reminder goes first.
    /// </summary>
    private const string KEY_NOTIFICATION_NUMBER = "enterapp_notification_count";

    /// <summary>
    /// Sent to the Java side as its int value.
    /// </summary>
    public enum NotificationExecuteMode : int
    {
        Inexact = 0,
        Exact = 1,
        ExactAndAllowWhileIdle = 2
    }

    /// <summary>
    /// Switches the three timings below to short test values; it must stay declared above them,
    /// because static field initializers run in textual order.
    /// </summary>
    private static bool isTest = false;
    /// <summary>
    /// Seconds; one hour in normal mode.
    /// </summary>
    private static long FirstDelayTime = isTest ? 60 : 3600;
    private static long NotFirstDelayTime = isTest ? 300 : 24 * 3600;
    /// <summary>
    /// In normal mode this is one day in milliseconds and goes to Java unscaled as the repeat
    /// interval, while the delays are in seconds and are multiplied by 1000.
    /// </summary>
    private static long RepeateTime = isTest ? 600 : 24 * 3600 * 1000;


    #region Notification id

    /// <summary>
    /// An id names one pending notification on the Java side, so scheduling or cancelling with the
    /// same id targets the same reminder; the analytics step also reads show and click counts per
    /// id.
    /// </summary>
    private const int LIFE_FULL_NOTIFICATIONID = 2;
    private const int SPIN_EVERY_DAY_NOTIFICATIONID = 3;
    private const int NEAR_LEVEL_NOTIFICATIONID = 4;
    private const int LEVEL_RUSH_START_NOTIFICATION = 5;

    #endregion

    private static string fullClassName = "com.qualabex.UnityNotificationManager";
	private static string mainActivityClassName = "com.qualabex.MainActivity";

    #region Notification 相关

    public static void SendNotification(int id, TimeSpan delay, string title, string message,string messageNoEmoji)
    {
        // TotalSeconds is truncated, so a delay of 90.7 seconds becomes 90; the result is a
        // one-shot notification on a white background.
        SendNotification(false, 0, id, (int)delay.TotalSeconds, title, message,messageNoEmoji,Color.white);
    }
	
	public static void SendNotification(bool isRepeat,long rep,int id, long delay, string title, string message,string messageNoEmoji,Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact,bool isPlayShow = true,int textSize = 14)
    {
        AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
        if (pluginClass != null)
        {
			Debug.Log("Unity call SetNotification !!!");
            // Arguments follow the Java method's parameter order: the delay goes over in
            // milliseconds, the message fills two slots, booleans become 1 or 0, and the colour is
            // packed as 0xRRGGBB, e.g. (255,68,68) gives 255*65536 + 68*256 + 68 = 16729156.
            pluginClass.CallStatic("SetNotification",isRepeat,rep,id,delay * 1000,title,message,message,
				sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0,
                "logo", "logosmall", bgColor.r*65536 + bgColor.g*256 + bgColor.b, (int)executeMode,mainActivityClassName,isPlayShow,textSize,messageNoEmoji);
        }
    }

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message,Color32 bgColor,  bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
        if (pluginClass != null)
        {
            // Both the delay and the timeout are scaled from seconds to milliseconds; the colour
            // is packed as in SendNotification.
            pluginClass.CallStatic("SetRepeatingNotification", id, delay * 1000, title, message, message, timeout * 1000, 
				sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "notify_icon_small", bgColor.r*65536 + bgColor.g*256 + bgColor.b,mainActivityClassName);
        }
    }

    public static void CancelNotification(int id)
    {
        AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
        if (pluginClass != null)
        {
            pluginClass.CallStatic("CancelNotification", id);
        }
    }
    #endregion

    public static void PrepareNotification()
    {
        // Expects [minutes, seconds] left on the current life timer; [-1, -1] means no timer is
        // running, and then nothing is scheduled.
        int[] index = GameInfoManager.CreateInstance().GetLifeTimeStamp();
        if (index != null && index.Length == 2)
        {
            if (!(index[0] == -1 && index[1] == -1))
            {
                // Removes any earlier life-full reminder so only one stays pending.
                CancelTimeFullNotification();
                int mMinute = index[0];
                int mSecond = index[1];
                Debug.Log("----------------mMinute=" + mMinute + "   mSecond=" + mSecond);
                // Adds 20 minutes for each life still missing after the one now refilling, with 5
                // as the cap; e.g. 3 min 10 s left and lifeAmount 2 gives 190 + (5-2-1)*1200 =
                // 2590 seconds.
                SendNotification(false, 0, LIFE_FULL_NOTIFICATIONID, mMinute * 60 + mSecond + ((5 - GameInfoManager.CreateInstance().lifeAmount - 1) * 20 * 60), "Fruit Go", ScriptLocalization.Get("LifeFULL challengeNOW"), ScriptLocalization.Get("LifeFULL challengeNOW"), new Color32(255,68,68,255));
            }
        }
    }

    public static void CancelTimeFullNotification()
    {
        CancelNotification(LIFE_FULL_NOTIFICATIONID);
    }

    #region daily spin notification
    public static void SendSpinNotification(long delay,long RepatTime)
    {
		string nofiStr = LanguageUtils.Get("Notifcation_Spin_No_Emoji");
		SendNotification(true, RepatTime, SPIN_EVERY_DAY_NOTIFICATIONID, delay, "Fruit Go", AndroidMethodUtil.GetDefaultSpinStr(), nofiStr,Color.white,true,true,true,"logo",NotificationExecuteMode.Inexact,false,16);
    }

    #endregion

    #region near level notification
    public static void SendNearLevelNotification(long delay,long RepatTime,int level)
    {
		string nofiStr = string.Format(LanguageUtils.Get("Notificaion_Level_No_Emoji"),level);
        SendNotification(true,RepatTime, NEAR_LEVEL_NOTIFICATIONID, delay, "Fruit Go", AndroidMethodUtil.GetDefaultNearLevel(level), nofiStr,Color.white,true,true,true,"logo",NotificationExecuteMode.Inexact,false);
    }
    #endregion

    public static void PrepareEnterGameNotification()
    {
        int higestPassedLevel = GameInfoManager.CreateInstance().highestPassedLevel;
        // Read before SendNotificationGAEvent, which may set this key, so a click reported during
        // this entry changes the delay choice only on a later entry.
        string firstShow = ArchiveManager.GetString(KEY_FIRTST_SHOWNEAR_NOTIFICATION);
        // All three repeating reminders are cleared before the branches below pick which ones to
        // schedule again.
        CancelNotification(NEAR_LEVEL_NOTIFICATIONID);
        CancelNotification(SPIN_EVERY_DAY_NOTIFICATIONID);
        CancelNotification(LEVEL_RUSH_START_NOTIFICATION);
        SendNotificationGAEvent();

        bool first = (firstShow.Equals(string.Empty) && higestPassedLevel < 280);
        // At level 280 or above the level reminder is skipped and only the daily spin reminder is
        // considered.
        if (higestPassedLevel >= 280)
        {
            Debug.Log("PrepareEnterGameNotification, Because of current highest level is big than maxLevel, currentlevel is :" + higestPassedLevel);
            SendMaxLevelSpinNotification(first);
            return;
        }
        int NextGiveCoinLevel = GetNextGiveGoinLevel();
        // The first entry uses FirstDelayTime and later ones NotFirstDelayTime; below the
        // daily-spin start level only the near-level reminder is sent, otherwise spin and
        // near-level alternate.
        if (first)
        {
            Debug.Log("notification FirstDelayTime:   NextGiveIconLevel=" + NextGiveCoinLevel + "   timeDelay=" + FirstDelayTime + "   level=" + higestPassedLevel);
			if (higestPassedLevel < CommonDefine.DIALLYSPIN_START_LEVEL)
            {
                SendNearLevelNotification(FirstDelayTime, RepeateTime, NextGiveCoinLevel);
            }
            else
            {
                SendAlternateNotification(FirstDelayTime, RepeateTime, NextGiveCoinLevel);
            }
        }
        else
        {
			if (higestPassedLevel < CommonDefine.DIALLYSPIN_START_LEVEL)
            {
                Debug.Log("notification level <= 6：   NextGiveIconLevel=" + NextGiveCoinLevel + "   timeDelay=" + NotFirstDelayTime);
                SendNearLevelNotification(NotFirstDelayTime, RepeateTime, NextGiveCoinLevel);
            }
            else
            {
                SendAlternateNotification(NotFirstDelayTime, RepeateTime, NextGiveCoinLevel);
            }
        }
        
        // The level-rush reminder needs at least one passed level and a stored end time.
        if(GameInfoManager.CreateInstance().highestPassedLevel > 0)
        {
            SendLevelRushStartNotification();
        }
    }

    /// <summary>
    /// Chooses between a near-level reminder alone and alternating spin and near-level reminders,
    /// using the stored show count and the hours since the last spin click.
    /// </summary>
    private static void SendAlternateNotification(long timeDelay, long RepeateTime,int NextGiveCoinLevel)
    {
        string numberStr = ArchiveManager.GetString(KEY_NOTIFICATION_NUMBER);
        int number = 0;
        if (!numberStr.Equals(string.Empty))
        {
            number = int.Parse(numberStr);
        }
        string previousTimeString = ArchiveManager.GetString("LastClickDailySpinnerTime");
        Debug.Log("SendAlternateNotification previousTimeString="+((string.IsNullOrEmpty(previousTimeString))?"null":previousTimeString));
        // With no recorded spin, alternate once the level allows the daily spin; otherwise send
        // only the near-level reminder.
        if (string.IsNullOrEmpty(previousTimeString))
        {
			if (GameInfoManager.CreateInstance().highestPassedLevel >= CommonDefine.DIALLYSPIN_START_LEVEL)
            {
                SendMyAlternateNotification(number,timeDelay, RepeateTime,NextGiveCoinLevel);
            }
            else
            {
				SendNearLevelNotification(timeDelay,RepeateTime,NextGiveCoinLevel);
            }
            
        }
        else
        {
            // After more than a day since the last spin, alternation starts from the parity of the
            // show count.
            if (LastSpinHours(previousTimeString) > 24)
            {
                SendMyAlternateNotification(number,timeDelay, RepeateTime,NextGiveCoinLevel);
                return;
            }
            if (LastSpinHours(previousTimeString) >= 0)
            {
                // For an even, non-zero count the spin fires once a full day has passed since the
                // last spin, and near-level timeDelay later; e.g. a spin 10 hours ago and a
                // one-day delay give 50400 s and 136800 s.
                if (number != 0 && number % 2 == 0)
                {
                    SendSpinNotification((24 - LastSpinHours(previousTimeString)) * 60 * 60, RepeateTime * 2);
                    SendNearLevelNotification(timeDelay + (24 - LastSpinHours(previousTimeString)) * 60 * 60, RepeateTime * 2, NextGiveCoinLevel);
                }
                else
                {
                    // With a count of zero or an odd count, near-level goes first and spin one day
                    // after it.
                    SendNearLevelNotification(timeDelay, RepeateTime * 2, NextGiveCoinLevel);
                    SendSpinNotification(timeDelay + 24 * 60 * 60, RepeateTime * 2);
                }
            }
            else
            {
				// Negative hours, when the stored spin time is later than now, leave only the
				// near-level reminder with the normal repeat.
				SendNearLevelNotification(timeDelay,RepeateTime,NextGiveCoinLevel);
            }
        }
    }

    /// <summary>
    /// Here a count of 0 counts as even and puts the spin first; the second reminder comes one day
    /// later, and the doubled repeat makes the two fall on alternate days.
    /// </summary>
    private static void SendMyAlternateNotification(int number,long timeDelay, long RepeateTime, int NextGiveCoinLevel)
    {
        if (number % 2 == 0)
        {
            SendSpinNotification(timeDelay, RepeateTime * 2);
            SendNearLevelNotification(timeDelay + 24 * 60 * 60, RepeateTime * 2, NextGiveCoinLevel);
        }
        else
        {
            SendNearLevelNotification(timeDelay, RepeateTime * 2, NextGiveCoinLevel);
            SendSpinNotification(timeDelay + 24 * 60 * 60, RepeateTime * 2);
        }
    }

    /// <summary>
    /// Schedules the spin reminder only when no spin is recorded or the last one is over 24 hours
    /// old; otherwise nothing is sent.
    /// </summary>
    private static void SendMaxLevelSpinNotification(bool first)
    {
        string previousTimeString = ArchiveManager.GetString("LastClickDailySpinnerTime");
        if(string.IsNullOrEmpty(previousTimeString))
        {
            SendSpinNotification(first?FirstDelayTime:NotFirstDelayTime, RepeateTime);
            return;
        }
        
        if(LastSpinHours(previousTimeString)>24)
        {
            SendSpinNotification(first?FirstDelayTime:NotFirstDelayTime, RepeateTime);
        }
        else
        {
            Debug.Log("SendMaxLevelSpinNotification device time has set to front days");
        }
    }
    /// <summary>
    /// Returns whole hours from the stored time to CommonUtil.GetDateTime(), truncated toward zero
    /// (25.9 gives 25, -0.5 gives 0), and negative when the stored time is later.
    /// Convert.ToDateTime parses with the current culture and throws FormatException on text it
    /// cannot parse.
    /// </summary>
    private static int LastSpinHours(string previousTimeString)
    {

        TimeSpan ts = new TimeSpan(CommonUtil.GetDateTime().Ticks);

        DateTime enterTime = Convert.ToDateTime(previousTimeString);
        TimeSpan ts1 = new TimeSpan(enterTime.Ticks);
        TimeSpan ts2 = ts.Subtract(ts1);
        int hours = (int)ts2.TotalHours;
        Debug.Log("LastSpinHours hours=" + hours);
        return hours;
    }

    /// <summary>
    /// Returns the first level from the highest passed level (0 treated as 1) through 280 whose
    /// LevelConfig entry has isGrantGold set, or 0 at or above 280 or when none matches. The scan
    /// includes the passed level itself.
    /// </summary>
    private static int GetNextGiveGoinLevel()
    {
        int Level = GameInfoManager.CreateInstance().highestPassedLevel;
        int MaxLevel = 280;
        Debug.Log("Notification GetNextGiveGoinLevel higestPassedLevl=" + Level);
        if (Level >= MaxLevel)
        {
            return 0;
        }
        if (Level == 0)
            Level = 1;
        int mGrantGoldlevel = 0;
        for (int i = Level; i <= MaxLevel; i++)
        {
			if (LevelConfig.Instance.GetLevelInfo (i).isGrantGold)
            {
                mGrantGoldlevel = i;
                Debug.Log("Notification GetNextGiveGoinLevel isGrantGold=" + i);
                break;
            }
        }
        return mGrantGoldlevel;
    }
    #region Notification Settings GA Event
    /// <summary>
    /// For each of the three ids it reads the native show and click counts as text; "0" means none,
    /// otherwise one event per count is sent and SetTime is called with 1 for shows or 2 for
    /// clicks. int.Parse throws on text that is not a number.
    /// </summary>
    private static void SendNotificationGAEvent()
    {
        
        if (!AndroidMethodUtil.GetLastNotificatinShowTime(LIFE_FULL_NOTIFICATIONID).Equals("0"))
        {
			int number = int.Parse(AndroidMethodUtil.GetLastNotificatinShowTime(LIFE_FULL_NOTIFICATIONID));
            for(int i=0;i<number;i++)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_NOTIFICATION, GaAnalyticsV4.ACTION_SHOW_FULLLIFE, string.Empty);
            }
            AndroidMethodUtil.SetTime(LIFE_FULL_NOTIFICATIONID, 1);
        }
        if (!AndroidMethodUtil.GetLastNotificatinShowTime(NEAR_LEVEL_NOTIFICATIONID).Equals("0"))
        {
            // Raises the stored show count once per id that had shows, not once per show, which
            // flips the alternation parity.
            AddNotificationShowNumber();
			int number = int.Parse(AndroidMethodUtil.GetLastNotificatinShowTime(NEAR_LEVEL_NOTIFICATIONID));
			for(int i=0;i<number;i++)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_NOTIFICATION, GaAnalyticsV4.ACTION_SHOW_TREASURE, string.Empty);
                AppflyTrackEventSafe(GaAnalyticsV4.ACTION_SHOW_TREASURE, string.Empty);
            }
            AndroidMethodUtil.SetTime(NEAR_LEVEL_NOTIFICATIONID, 1);
        }
        if (!AndroidMethodUtil.GetLastNotificatinShowTime(SPIN_EVERY_DAY_NOTIFICATIONID).Equals("0"))
        {
            AddNotificationShowNumber();
			int number = int.Parse(AndroidMethodUtil.GetLastNotificatinShowTime(SPIN_EVERY_DAY_NOTIFICATIONID));
			for(int i=0;i<number;i++)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_NOTIFICATION, GaAnalyticsV4.ACTION_SHOW_SPIN, string.Empty);
                AppflyTrackEventSafe(GaAnalyticsV4.ACTION_SHOW_SPIN, string.Empty);
            }
			AndroidMethodUtil.SetTime(SPIN_EVERY_DAY_NOTIFICATIONID, 1);
        }
        if (!AndroidMethodUtil.GetLastNotificatinClickTime(LIFE_FULL_NOTIFICATIONID).Equals("0"))
        {
			int number = int.Parse(AndroidMethodUtil.GetLastNotificatinClickTime(LIFE_FULL_NOTIFICATIONID));
            for (int i=0;i<number;i++)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_NOTIFICATION, GaAnalyticsV4.ACTION_CLICK_FULLLIFE, string.Empty);
            }
			AndroidMethodUtil.SetTime(LIFE_FULL_NOTIFICATIONID, 2);
        }
        if (!AndroidMethodUtil.GetLastNotificatinClickTime(NEAR_LEVEL_NOTIFICATIONID).Equals("0"))
        {
            int number = int.Parse(AndroidMethodUtil.GetLastNotificatinClickTime(NEAR_LEVEL_NOTIFICATIONID));
            for (int i = 0; i < number; i++)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_NOTIFICATION, GaAnalyticsV4.ACTION_CLICK_TREASURE, string.Empty);
                AppflyTrackEventSafe(GaAnalyticsV4.ACTION_ENTER_TREASURE, string.Empty);
            }
			// A clicked near-level reminder sets the first-show key, so later entries use
			// NotFirstDelayTime.
			ArchiveManager.SetString (KEY_FIRTST_SHOWNEAR_NOTIFICATION,"1");
            AndroidMethodUtil.SetTime(NEAR_LEVEL_NOTIFICATIONID, 2);
        }
        if (!AndroidMethodUtil.GetLastNotificatinClickTime(SPIN_EVERY_DAY_NOTIFICATIONID).Equals("0"))
        {
			int number = int.Parse(AndroidMethodUtil.GetLastNotificatinClickTime(SPIN_EVERY_DAY_NOTIFICATIONID));
            for (int i=0;i<number;i++)
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_NOTIFICATION, GaAnalyticsV4.ACTION_CLICK_SPIN, string.Empty);
                AppflyTrackEventSafe(GaAnalyticsV4.ACTION_ENTER_SPIN, string.Empty);
            }
			AndroidMethodUtil.SetTime(SPIN_EVERY_DAY_NOTIFICATIONID, 2);
        }
    }

    /// <summary>
    /// Drops the event when no AppsFlyerControl instance exists.
    /// </summary>
    private static void AppflyTrackEventSafe(string key, string value)
    {
        if (AppsFlyerControl.Instance == null)
        {
            return;
        }
        AppsFlyerControl.Instance.TrackEvent(key, value);
    }
    /// <summary>
    /// An empty stored value starts the count at 1; otherwise the stored number plus one is written
    /// back as text.
    /// </summary>
    private static void AddNotificationShowNumber()
    {
        string stringNum = ArchiveManager.GetString(KEY_NOTIFICATION_NUMBER);
        int num = 0;
        if (!stringNum.Equals(string.Empty))
        {
            num = int.Parse(stringNum);
            num++;
        }
        else
        {
            num = 1;
        }
        ArchiveManager.SetString(KEY_NOTIFICATION_NUMBER,num.ToString());
        Debug.Log("AddNotificationShowNumber number="+num);
    }
    #endregion
    #region LevelRush Notification
    /// <summary>
    /// Schedules the next level-rush start LevelRushIntervalTime hours after the stored end time;
    /// e.g. end 10:00, interval 4 and now 12:30 give 14:00 and a 5400 second delay. If that moment
    /// has passed, it fires in 10 minutes, then repeats every interval in milliseconds.
    /// </summary>
    private static void SendLevelRushStartNotification()
    {
        string endTimeStr = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
        if (string.IsNullOrEmpty(endTimeStr))
        {
            return;
        }
        long delySeconds = 0;

        DateTime presentDateTime = Convert.ToDateTime(CommonUtil.GetDateTime().ToString());
        DateTime endTime = Convert.ToDateTime(endTimeStr);

        DateTime nextTime = endTime.AddHours(LevelRushManager.LevelRushIntervalTime);
        if (DateTime.Compare(presentDateTime, nextTime) < 0)
        {
            TimeSpan ts = nextTime.Subtract(presentDateTime).Duration();
            delySeconds = Convert.ToInt64(ts.TotalSeconds);
        }
        else
        {
            delySeconds = 10 * 60;
        }

        string content;
        // Only the text changes here; the timing stays the same.
        if (LevelRushManager.IsInChristmas())
        {
            content = LanguageUtils.Get("Santa_Levelrush_start");
        }
        else
        {
            content = LanguageUtils.Get("Nomal_Levelrush_Start");
        }
        SendNotification(true, 1000 * 60 * 60 * LevelRushManager.LevelRushIntervalTime, LEVEL_RUSH_START_NOTIFICATION, (long)delySeconds, "Fruit Go", content, content, Color.white,true,true,true,"logo",NotificationExecuteMode.Inexact,false);
    }
    #endregion

/// <summary>
/// One-shot notification on a white background; repeatTime is still passed as rep, but with the
/// repeat flag false.
/// </summary>
public static void SenNomalNotification(int notificationId,long delay,string nofiStr,long repeatTime =0)
{
	SendNotification(false, repeatTime, notificationId,delay, "Fruit Go",nofiStr, nofiStr,Color.white,true,true,true,"logo",NotificationExecuteMode.Inexact,false);
}

}
