/*
 * Static helpers around a LevelRush timer kept in ArchiveManager: SetLevelRushLevelId stores an
 * end time 30 hours after now plus two gift-box levels, and the query methods compare that stored
 * end with the time from CommonUtil.GetDateTime. A run is active during the 30 hours before its
 * end. Between the end and 90 hours after it, CanShowLevelRushEndDialog may pass, and from then on
 * NeedShowNewLevelRush does. The month and day of the derived start decide whether an active run
 * is the Christmas kind, and InitLevelRushData clears the per-run keys.
 */
using ZalvoRo;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LevelRushManager
{
    /// <summary>
    /// Result of IsChristmasLevelRush; NotLevelRush means no run is active.
    /// </summary>
    public enum LevelRushType
    {
        NomalLevelRush = 1,
        ChristmasLevelRush = 2,
        NotLevelRush = 3//不是
    }

    /// <summary>
    /// Hours a run lasts: the end is written as now plus this, and the start is derived as end
    /// minus this.
    /// </summary>
    public static int LevelRushLifeCycleTime = 30;//LevelRush持续的时间

    /// <summary>
    /// Hours after a run's end before a new one is due.
    /// </summary>
    public static int LevelRushIntervalTime = 90;//LevelRush和持续间隔时间
    public static bool isSantaGiftTime;

    /// <summary>
    /// 判断是不是在圣诞节内
    /// </summary>
    /// <returns></returns>
    public static bool IsInChristmas()
    {
        // True from month 12 day 15 through month 1 day 15, both ends included. For example, day
        // 20 of month 12 and day 10 of month 1 give true, while day 16 of month 1 gives false.
        DateTime curTime = Convert.ToDateTime(CommonUtil.GetDateTime().ToString());
        if (curTime.Month == 12)
        {
            if (curTime.Day >= 15)
            {
                return true;
            }
        }
        else if (curTime.Month == 1)
        {
            if (curTime.Day <= 15)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否去显示LevelRush
    /// </summary>
    /// <returns></returns>
    [Obsolete]
    public static bool IsInLevelRush()
    {
        string LevelRushEndTime = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
        if (string.IsNullOrEmpty(LevelRushEndTime))
        {
            return false;
        }

        DateTime curTime = Convert.ToDateTime(CommonUtil.GetDateTime().ToString());
        DateTime endLevelRushTime = Convert.ToDateTime(LevelRushEndTime);
        TimeSpan span = endLevelRushTime.Subtract(curTime);
        // Active when 0 ≤ hours left < 30. For example, 12 hours left gives true, while 31 hours
        // left or an end already passed gives false.
        if (span.TotalHours < 30 && span.TotalHours >= 0)
        {
            return true;
        }
        return false;
    }

    public static LevelRushType IsChristmasLevelRush()
    {
        string LevelRushEndTime = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
        if (string.IsNullOrEmpty(LevelRushEndTime))
        {
            return LevelRushType.NotLevelRush;
        }

        DateTime curTime = Convert.ToDateTime(CommonUtil.GetDateTime().ToString());
        DateTime endLevelRushTime = Convert.ToDateTime(LevelRushEndTime);
        // The start is derived, not stored. For example, an end at hour 8 of day 16 of month 12
        // gives a start at hour 2 of day 15.
        DateTime startLevelRushTime = endLevelRushTime.AddHours(-LevelRushLifeCycleTime);
        bool isInLevelRushTime = false;

        TimeSpan span = endLevelRushTime.Subtract(curTime);
        if (span.TotalHours <= 30 && span.TotalHours >= 0)
        {
            isInLevelRushTime = true;
        }

        // An active run that started in month 12 from day 15, or in month 1 up to day 15, is
        // ChristmasLevelRush. Any other active run falls through to NomalLevelRush, and an
        // inactive one to NotLevelRush.
        if (startLevelRushTime.Month == 12)
        {
            if (startLevelRushTime.Day < 15 && isInLevelRushTime)//表示12.15之前开启的LevelRush
            {
                return LevelRushType.NomalLevelRush;
            }
            else if (startLevelRushTime.Day >= 15 && isInLevelRushTime)//表示12.15开启的LevelRush
            {
                return LevelRushType.ChristmasLevelRush;
            }
        }
        else if (startLevelRushTime.Month == 1)
        {
            if (startLevelRushTime.Day <= 15 && isInLevelRushTime)//表示1.15之前开启的LevelRush
            {
                return LevelRushType.ChristmasLevelRush;
            }
            else if (startLevelRushTime.Day > 15 && isInLevelRushTime)//表示1.15开启的LevelRush
            {
                return LevelRushType.NomalLevelRush;
            }
        }
        if (isInLevelRushTime)
        {
            return LevelRushType.NomalLevelRush;
        }
        else
        {
            return LevelRushType.NotLevelRush;
        }
    }

    /// <summary>
    /// 能否去显示圣诞节的框
    /// </summary>
    /// <returns></returns>
    public static bool CanShowChristmasAnim()
    {
        // True only in the Christmas period while no run is active.
        return (IsInChristmas() && IsChristmasLevelRush() == LevelRushType.NotLevelRush);
    }
    /// <summary>
    /// 老版本是否存在LevelRush
    /// </summary>
    /// <returns></returns>
    public static bool isInOldVersionLevelRush()
    {
        // Reads the time stored under GIFTBOX_LASTSHOWTIME and returns true while that time is now
        // or later. The current time is converted with ToLocalTime first.
        string lastShowTime = ArchiveManager.GetString(CommonDefine.GIFTBOX_LASTSHOWTIME);
        if (string.IsNullOrEmpty(lastShowTime))
        {
            Debug.Log("老版本没有LevelRush");
        }
        else
        {
            DateTime levelRushLastShowTime = Convert.ToDateTime(lastShowTime);
            DateTime curTime = Convert.ToDateTime((CommonUtil.GetDateTime()).ToLocalTime());
            if (DateTime.Compare(levelRushLastShowTime, curTime) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    public static bool CanShowLevelRushEndDialog()
    {
        // Once the rejoin dialog has been shown, this stays false until InitLevelRushData clears
        // the flag.
        if (ArchiveManager.GetBoolean("has_show_Rejoin_dialog", false))
        {
            Debug.Log("已经弹过Rejoin弹框了");
            return false;
        }
        string str_list_2_level = ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL);
        // Returns false once the highest passed level reaches the stored second gift-box level.
        // int.Parse throws if that stored value is not numeric.
        if (!string.IsNullOrEmpty(str_list_2_level) && GameInfoManager.CreateInstance().highestPassedLevel >= int.Parse(str_list_2_level))
        {
            return false;
        }
        string LevelRushEndTime = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
        if (string.IsNullOrEmpty(LevelRushEndTime))
        {
            return false;
        }

        if (GameInfoManager.CreateInstance().highestPassedLevel >= 272)
        {
            return false;
        }

        DateTime curTime = Convert.ToDateTime(CommonUtil.GetDateTime().ToString());
        DateTime endLevelRushTime = Convert.ToDateTime(LevelRushEndTime);
        DateTime nextLevelRushStartTime = endLevelRushTime.AddHours(LevelRushIntervalTime);
        Debug.Log("endDt =" + endLevelRushTime.ToString());
        Debug.Log("currentDt = " + curTime.ToString());
        Debug.Log("nextLevelRushStartTime =" + nextLevelRushStartTime.ToString());
        Debug.Log("DateTime.Compare(currentDt, nextLevelRushStartTime) < 0=" + (DateTime.Compare(curTime, nextLevelRushStartTime) < 0) + "......" + DateTime.Compare(curTime, nextLevelRushStartTime));
        Debug.Log("DateTime.Compare(currentDt, endDt)=" + (DateTime.Compare(curTime, endLevelRushTime) >= 0) + "......" + DateTime.Compare(curTime, endLevelRushTime));
        // True when end ≤ now < end + 90 hours. For example, 40 hours after the end gives true,
        // while 90 hours after it or any time before it gives false.
        if (DateTime.Compare(curTime, nextLevelRushStartTime) < 0 && DateTime.Compare(curTime, endLevelRushTime) >= 0)
        {
            return true;
        }
        return false;
    }


    public static bool NeedShowNewLevelRush()
    {
        // Returns true when the old-version check passes. Otherwise it returns true only when no
        // run is active and either no end time is stored or 90 hours have passed since it.
        if (isInOldVersionLevelRush())
        {
            return true;
        }
        else if ((IsChristmasLevelRush()) == LevelRushType.NotLevelRush)
        {
            string LevelRushEndTime = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
            if (string.IsNullOrEmpty(LevelRushEndTime))
            {
                return true;
            }

            DateTime curTime = Convert.ToDateTime(CommonUtil.GetDateTime().ToString());
            DateTime endLevelRushTime = Convert.ToDateTime(LevelRushEndTime);
            DateTime nextLevelRushStartTime = endLevelRushTime.AddHours(LevelRushIntervalTime);
            if (DateTime.Compare(curTime, nextLevelRushStartTime) >= 0)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 获取levelRush最后显示时间
    /// </summary>
    /// <returns></returns>
    public static string GetLevelRushEndTime()
    {
        DateTime curTime = Convert.ToDateTime(CommonUtil.GetDateTime().ToString());
        // Formatted with the current culture by ToString, and read back under the same culture by
        // Convert.ToDateTime elsewhere in this class.
        return curTime.AddHours(LevelRushLifeCycleTime).ToString();
    }

    /// <summary>
    /// 初始化LevelRush的数据
    /// </summary>
    public static void InitLevelRushData()
    {
        // Clears both gift-box levels and their clicked flags, resets the two box animation flags
        // to 0, and clears the rejoin flag so CanShowLevelRushEndDialog can pass again.
        ArchiveManager.DeleteKey(CommonDefine.GIFTBOX1_LEVEL);
        ArchiveManager.DeleteKey(CommonDefine.GIFTBOX1_LEVEL_CLICKED);
        ArchiveManager.DeleteKey(CommonDefine.GIFTBOX2_LEVEL);
        ArchiveManager.DeleteKey(CommonDefine.GIFTBOX2_LEVEL_CLICKED);

        ArchiveManager.SetInt("ShowGiftBoxAnim" + GiftBoxControl.BoxType.Box1.ToString(), 0);
        ArchiveManager.SetInt("ShowGiftBoxAnim" + GiftBoxControl.BoxType.Box2.ToString(), 0);
        ArchiveManager.SetBoolean("has_show_Rejoin_dialog", false);
    }
    /// <summary>
    /// 设定levelRush礼物的levelId
    /// </summary>
    public static void SetLevelRushLevelId()
    {
        ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, GetLevelRushEndTime());
        // Gift levels sit 3 and then 5 more levels past the highest passed level, each shifted by
        // one when it lands on a gold-granting level or DIALLYSPIN_START_LEVEL. For example,
        // highest 40 gives 43 and 48, or 44 and 49 if 43 is shifted; each level is shifted at most
        // once.
        int giftLevel1 = GameInfoManager.CreateInstance().highestPassedLevel + 3;

        if (LevelConfig.Instance.GetLevelInfo(giftLevel1).isGrantGold || giftLevel1 == CommonDefine.DIALLYSPIN_START_LEVEL)
        {//如果下一关是免费领取金币关，往后延顺
            giftLevel1++;
        }

        int giftLevel2 = giftLevel1 + 5;
        if (LevelConfig.Instance.GetLevelInfo(giftLevel2).isGrantGold || giftLevel2 == CommonDefine.DIALLYSPIN_START_LEVEL)
        {//如果下一关是免费领取金币关，往后延顺
            giftLevel2++;
        }
        ArchiveManager.SetString(CommonDefine.GIFTBOX1_LEVEL, giftLevel1.ToString());
        ArchiveManager.SetString(CommonDefine.GIFTBOX2_LEVEL, giftLevel2.ToString());
    }
}
