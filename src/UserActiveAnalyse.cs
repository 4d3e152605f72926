/*
 * Tracks play time and reports a daily active-user event to analytics, keeping its counters in
 * ArchiveManager so they survive restarts. Update adds frame time to timeSpeeded. Once per write
 * interval, BalanceSpeedTime folds that into the stored total in minutes. Days are counted from a
 * stored start-of-day tick value, which is set on first use. When that count passes the last
 * reported day, SendUserEvent logs the previous day's minutes and highest passed level. Awake
 * loads the interval from PlayerPrefs and keeps the object alive across scene loads.
 */
using System;
using UnityEngine;
using ZalvoRo;

/// <summary>
/// 每日活跃用户EVENT
/// </summary>
public class UserActiveAnalyse : MonoBehaviour
{
    /// <summary>
    /// Seconds per minute; used both to turn the seconds in timeSpeeded into minutes and to scale
    /// the write interval.
    /// </summary>
    private const long ONE_MINUTE_SECOND = 60;
    /// <summary>
    /// Interval in minutes, replaced in Awake by the PlayerPrefs value with default "5".
    /// InWriteRate multiplies it by 60 × 1000, so 5 means 300 000 ms.
    /// </summary>
    public static float WRITE_IN_LOCAL_RATE = 0.083f;//5 * 1000ms

    private float timeSpeeded = 0;
    /// <summary>
    /// Stored as a string. A missing or unparsable value reads as 0, because TryParse leaves the
    /// out value at 0 on failure.
    /// </summary>
    private float totalTimeSpeeded
    {
        get
        {
            string strVal = ArchiveManager.GetString(CommonDefine.USER_ACTIVE_TOTALTIMESPEEDED);
            float intVal = 0;
            float.TryParse(strVal, out intVal);
            return intVal;
        }
        set
        {
            string strVal = value.ToString();
            ArchiveManager.SetString(CommonDefine.USER_ACTIVE_TOTALTIMESPEEDED, strVal);
        }
    }
    /// <summary>
    /// MinValue makes the first InWriteRate check pass, so the first Update balances at once and
    /// starts the interval.
    /// </summary>
    private DateTime lastWriteTime = DateTime.MinValue;

    /// <summary>
    /// Ticks of the local midnight on the first day counted. 0 means not yet set;
    /// GetDaysByActiveStamps then fills it.
    /// </summary>
    private static long activeTime
    {
        get
        {
            return ArchiveManager.GetDateTimeTicks(CommonDefine.USER_ACTIVE_ACTIVETIME);
        }
        set
        {
            ArchiveManager.SetDateTimeTicks(CommonDefine.USER_ACTIVE_ACTIVETIME, value);
        }
    }

    public int lastSendDay
    {
        get
        {
            return ArchiveManager.GetInt(CommonDefine.USER_ACTIVE_LASTSENDDAY, 0);
        }
        set
        {
            ArchiveManager.SetInt(CommonDefine.USER_ACTIVE_LASTSENDDAY, value);
        }
    }

    public int highestPassedLevel
    {
        get
        {
            string highestLevelStr = ArchiveManager.GetString("HighestPassedLevel");
            // An empty stored string counts as level 0.
            int highestLevel = int.Parse(highestLevelStr == string.Empty ? "0" : highestLevelStr);
            return highestLevel;
        }
        set
        {
            string highestLevelStr = ArchiveManager.GetString("HighestPassedLevel");
            int highestLevel = int.Parse(highestLevelStr == string.Empty ? "0" : highestLevelStr);
            // Only raises the stored level. An equal or lower value is ignored.
            if (value > highestLevel)
            {
                ArchiveManager.SetString("HighestPassedLevel", value.ToString());
            }
        }
    }

    private void Awake()
    {
        // Runs before any Update, so InWriteRate uses the stored interval from the first frame.
        WRITE_IN_LOCAL_RATE = float.Parse(PlayerPrefs.GetString(CommonDefine.USER_ACTIVE_ACTIVE_WRITING_RATE, "5"));
        if (IsDayChanged())
        {
            SendUserEvent();
        }
        DontDestroyOnLoad(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
        timeSpeeded += Time.deltaTime;
        TryFillInLocal();
    }

    /// <summary>
    /// Returns the whole days between the given ticks and the stored start day, with the fraction
    /// cut off. Example: 30 hours after that midnight gives 1.
    /// </summary>
    public int GetDaysByActiveStamps(long timeStamps)
    {
        var currentDateTime = new DateTime(timeStamps);
        // On first use, today's midnight is stored, so a fresh start returns day 0.
        if (activeTime == 0)
        {
            var date = CommonUtil.GetDateTime();
            // Removes hours, minutes and seconds to reach midnight. Milliseconds stay in the
            // value.
            date = date.AddHours(-date.Hour);
            date = date.AddMinutes(-date.Minute);
            date = date.AddSeconds(-date.Second);
            activeTime = date.Ticks;
        }

        var activeDateTime = new DateTime(activeTime);
        return (int)currentDateTime.Subtract(activeDateTime).TotalDays;
    }

    private bool IsDayChanged()
    {
        int days = GetDaysByActiveStamps(CommonUtil.GetDateTime().Ticks);
        // lastSendDay defaults to 0, so nothing is sent on day 0; the first event goes out once
        // the count reaches 1.
        if (days > lastSendDay)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void TryFillInLocal()
    {
        // false here means the interval has run out and lastWriteTime was just reset.
        if (!InWriteRate())
        {
            BalanceSpeedTime();
        }

        if (IsDayChanged())
        {
            SendUserEvent();
        }
    }

    private void BalanceSpeedTime()
    {
        // Seconds become minutes before adding; for example 300 s adds 5.
        totalTimeSpeeded += timeSpeeded / ONE_MINUTE_SECOND;
        Debug.Log(string.Format("UserActiveAnalyse Update 结算上一时间点至今时间消耗: {0}s新增， 当前总计游戏时长{1}分钟", timeSpeeded, totalTimeSpeeded));
        timeSpeeded = 0;
    }

    private bool InWriteRate()
    {
        // The interval in milliseconds is 60 × WRITE_IN_LOCAL_RATE × 1000.
        if (CommonUtil.GetDateTime().Subtract(lastWriteTime).TotalMilliseconds > ONE_MINUTE_SECOND * WRITE_IN_LOCAL_RATE * 1000)
        {
            lastWriteTime = CommonUtil.GetDateTime();
            Debug.Log("UserActiveAnalyse Update lastWriteTime: " + lastWriteTime);
            return false;
        }

        return true;
    }

    private void SendUserEvent()
    {
        // Balances first, so time not yet folded in is part of the reported total.
        BalanceSpeedTime();
        // Stored before sending, so IsDayChanged stays false for the rest of this day and the
        // event goes out once per day.
        lastSendDay = GetDaysByActiveStamps(CommonUtil.GetDateTime().Ticks);
        // On day 0 there is no earlier day to report, so nothing is logged.
        if (lastSendDay - 1 >= 0)
        {
            GaAnalyticsV4.LogTiming(
                "Active User",
                Mathf.RoundToInt(totalTimeSpeeded),
                "Active Time",
                string.Format("Day {0}", (lastSendDay - 1) /*发送前一天的数据*/));

            GaAnalyticsV4.LogTiming(
                "Active User",
                highestPassedLevel,
                "Play Games",
                string.Format("Day {0}", (lastSendDay - 1) /*发送前一天的数据*/));
        }
    }
}
