/*
 * Holds the shared constants, record type and helpers used to build analytics ("dotting") events:
 * string category and source codes, integer column indices for event-sheet fields, and a per-event
 * record whose string fields follow those columns. Two display counters are kept in ArchiveManager
 * under fixed keys, each with a getter that parses the stored string and a setter that either
 * increments or overwrites it. AddUnlimitedLives reads and rewrites three archive time keys to
 * extend the unlimited-lives window. Two static lookups turn a FruitGoStore.PurchaseProductType
 * into an analytics label or a source code.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using ZalvoRo;

public class DottingUtils {
    /// <summary>
    /// Public and settable, so callers may assign it directly; GetInstance only fills it while it
    /// is null.
    /// </summary>
    public static DottingUtils Instance;

    /// <summary>
    /// Returns the shared instance, creating it on the first call when Instance is still null.
    /// </summary>
    public static DottingUtils GetInstance() {
        if (Instance == null) {
            Instance = new DottingUtils();
        }
        return Instance;
    }
    public static void SaveToLocalData() {
    }
    public static void GetLocalData() {
    }
    public static void SendToServer() {
    }

    /// <summary>
    /// Category and source codes are strings and reuse the same digits (category "3" and source "3"
    /// differ), so a code's meaning depends on which field it is stored in. The source values match
    /// what GetEventSource returns.
    /// </summary>
    public class DottingValue
    {
        public const string CATEGORY_STARTAPP = "1";
        public const string CATEGORY_BACK_LOADINGPAGE = "2";
        public const string CATEGORY_BACK_MAPPAGE = "3";
        public const string CATEGORY_PURCHASE_START = "4";
        public const string CATEGORY_PURCHASE_SUCCESS = "5";
        public const string CATEGORY_PURCHASE_FAILED = "6";
        public const string CATEGORY_CLICK_SPIN = "7";
        public const string CATEGORY_LEVEL_START = "9";
        public const string CATEGORY_LEVEL_QUIT_BACK = "10";
        public const string CATEGORY_LEVEL_QUIT_MENU = "11";
        public const string CATEGORY_LEVEL_SUCCESS = "12";
        public const string CATEGORY_LEVEL_FAILED = "13";
        public const string CATEGORY_LEVEL_ADD5MOVES = "14";
        public const string CATEGORY_LEVEL_ADD5SECONDS = "15";

        public const string CATEGORY_STOREDIALOG_SHOW = "16";
        public const string CATEGORY_STOREDIALOG_CLOSE = "17";
        public const string CATEGORY_STOREPROMOTION_SHOW = "18";
        public const string CATEGORY_STOREPROMOTION_CLOSE = "19";

        public const string CATEGORY_ADD5MOVESPROMOTION_SHOW = "20";
        public const string CATEGORY_ADD5MOVESPROMOTION_CLOSE = "21";

        public const string SOURCE_INTO_STORE_ADD5MOVES = "1";
        public const string SOURCE_INTO_STORE_ADD5SECONDS = "2";
        public const string SOURCE_INTO_STORE_MAPSCENE = "3";
        public const string SOURCE_INTO_STORE_MAPBUYCOIN = "4";
        public const string SOURCE_INTO_STORE_PROMOTION = "5";
        public const string SOURCE_INTO_STORE_BUYPROP = "6";
        public const string SOURCE_INFO_STORE_BUYRENJOIN = "7";
        public const string SOURCE_INFO_STORE_BUYWSRENJOIN = "8";

        public const string SOURCE_PROMOTION_FIRST = "101";
        public const string SOURCE_PROMOTION_LIMITTIME = "102";
        public const string SOURCE_PROMOTION_ENTRANCE = "103";
        public const string SOURCE_PROMOTION_NO_ADS_TIP = "105";
        public const string SOURCE_PROMOTION_ADD5MOVES = "104";



    }
    //事件
    public class EventSheetColumn
    {
        /// <summary>
        /// Indices of event-sheet fields, grouped as device info 1–11, base event info 12–16, level
        /// 17–19, gold 20, props 21–27, order 28–31 and later additions 32–36;
        /// COLUMN_ISSENDTOSERVERSUCCESS (34) is declared last, so declaration order is not column
        /// order.
        /// </summary>
        public const int COLUMN_DEVIINFO_PRIMARYKEY = 1;
        public const int COLUMN_DEVIINFO_LANGUAGE = 2;
        public const int COLUMN_DEVIINFO_COUNTRYCODE = 3;
        public const int COLUMN_DEVIINFO_IMSI = 4;
        public const int COLUMN_DEVIINFO_IMEI = 5;
        public const int COLUMN_DEVIINFO_MAC = 6;
        public const int COLUMN_DEVIINFO_OSVERSION = 7;
        public const int COLUMN_DEVIINFO_GAMEVERSION = 8;
        public const int COLUMN_DEVIINFO_PLATFORM = 9;
        public const int COLUMN_DEVIINFO_MODEL = 10;
        public const int COLUMN_DEVIINFO_BUILDID = 11;

        public const int COLUMN_EVENTBASEINFO_CATEGORY = 12;
        public const int COLUMN_EVENTBASEINFO_SOURCE = 13;
        public const int COLUMN_EVENTBASEINFO_EVENTACTION = 14;
        public const int COLUMN_EVENTBASEINFO_EVENTTIME = 15;
        public const int COLUMN_EVENTBASEINFO_ISCONNECTED = 16;

        public const int COLUMN_EVENTLEVELINFO_CURRENTLEVEL = 17;
        public const int COLUMN_EVENTLEVELINFO_CURRENTSCORE = 18;
        public const int COLUMN_EVENTLEVELINFO_TALLESTLEVEL = 19;
        public const int COLUMN_EVENT_GOLDINFO = 20;
        public const int COLUMN_EVENTPROPINFO_HAMMER = 21;
        public const int COLUMN_EVENTPROPINFO_COLUMN = 22;
        public const int COLUMN_EVENTPROPINFO_ROW = 23;
        public const int COLUMN_EVENTPROPINFO_RAINBOW = 24;
        public const int COLUMN_EVENTPROPINFO_TNT = 25;
        public const int COLUMN_EVENTPROPINFO_SWITCHER = 26;
        public const int COLUMN_EVENTPROPINFO_ADD5 = 27;
        public const int COLUMN_EVENTORDERINFO_ORDERID = 28;
        public const int COLUMN_EVENTORDERINFO_PRODID = 29;
        public const int COLUMN_EVENTORDERINFO_RESULT = 30;
        public const int COLUMN_EVENTORDERINFO_FAILREASON = 31;
        public const int COLUMN_AFTERADD_LIFE = 32;
        public const int COLUMN_AFTERADD_UNLIMITED = 33;
        public const int COLUMN_AFTERADD_ANDROIDID = 35;
        public const int COLUMN_AFTERADD_ISINUNLIMITED = 36;
        public const int COLUMN_ISSENDTOSERVERSUCCESS = 34;
        

        
    }


    /// <summary>
    /// DottingDataItem.SendToServerStatus is a string, so a value of this enum has to be converted
    /// before it is stored there.
    /// </summary>
    public enum DottingDataToServerStatus : int { Saved = 1, Start = 2, Sending = 3, Successd = 4, Failded = 5 };

    /// <summary>
    /// One event record, every field a string; the fields line up with EventSheetColumn indices,
    /// except channelID and actsInfoList, which have no column constant.
    /// </summary>
    public class DottingDataItem
    {
        public string primaryKey;
        //设备信息相关
        public string language;
        public string countryCode;
        public string imsi;
        public string imei;
        public string mac;
        public string osVersion;
        public string gameVersion;
        public string platform;
        public string model;
        public string buildId;   

        //基本信息
        public string category;
        public string source;
        public string action;
        public string time;
        public string isconnected;
        public string currentLevel;
        public string currentScore;
        public string hightestLevel;
        public string gold;

        //道具信息
        public string hammer;
        public string column;
        public string row;
        public string rainbow;
        public string tnt;
        public string switcher;
        public string add5;

        //订单信息
        public string orderId;
        public string productId;
        public string result;
        public string failReasonDesc;

        //新增生命相关
        public string life;
        public string Unlimited;
        public string SendToServerStatus;
        public string androidId;
        public string isInUnlimited;

        public string channelID;

        public List<EventActivityInfo> actsInfoList;//活动信息

    }

    public int StoreShowTimesN {
        get
        {
            // An empty stored value counts as "0"; anything else goes to int.Parse, which throws a
            // FormatException if the text is not a whole number.
            var str=ArchiveManager.GetString("store_show_n") == string.Empty ? "0" : ArchiveManager.GetString("store_show_n");

            int num = int.Parse(str);

            return num;
          
        }
    }
    /// <summary>
    /// The default -1 means "increment": with "4" stored, a call with no argument writes 5. Any
    /// other N, including 0 for a reset, is written as given, so -1 itself can never be stored
    /// through this method.
    /// </summary>
    public void SetStoreShowTimes(int N=-1)
    {
        if (N==-1)
        {
            ArchiveManager.SetInt("store_show_n", StoreShowTimesN + 1);

        }else
        {
            ArchiveManager.SetInt("store_show_n", N);
        }

        
    }

    public int PromationShowTimesN
    {
        get
        {
            // Works like StoreShowTimesN, but on the "promotion_show_n" key.
            var str = ArchiveManager.GetString("promotion_show_n") == string.Empty ? "0" : ArchiveManager.GetString("promotion_show_n");

            int num = int.Parse(str);

            return num;

        }
    }
    /// <summary>
    /// Same sentinel rule as SetStoreShowTimes: -1 increments the promotion counter, any other
    /// value overwrites it.
    /// </summary>
    public void SetPromotionShowTimes(int N = -1)
    {
        if (N == -1)
        {
            ArchiveManager.SetInt("promotion_show_n", PromationShowTimesN + 1);

        }
        else {
            ArchiveManager.SetInt("promotion_show_n", N);
        }


    }


    /// <summary>
    /// 支付成功后，添加无限生命时长
    /// </summary>
    /// <param name="count">增加的小时数</param>
    public void AddUnlimitedLives(int count)
    {
        // Runs in two phases. The first phase can rewrite the end time from a stored start time
        // even when count is zero or negative. The second phase then extends whatever end time is
        // stored by count hours.
        string unlimitedEndDateTimeString = ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_STARTTIME);
        // The current time is turned into text and parsed back. The text form is reused below as
        // the fallback end time when none is stored.
        string timeFlagString = CommonUtil.GetDateTime().ToString();//当前系统时间
        DateTime currentTime = Convert.ToDateTime(timeFlagString);

        if (!string.IsNullOrEmpty(unlimitedEndDateTimeString))///无限生命时间已设置
        {
            // Convert.ToDateTime throws a FormatException if the stored text cannot be parsed, so
            // these keys must hold strings written by DateTime.ToString.
            DateTime unlimitedEndDateTime = Convert.ToDateTime(unlimitedEndDateTimeString);

            // The window starting at the stored time lasts two hours.
            DateTime unlimitedEndDateTimeAdd2 = unlimitedEndDateTime.AddHours(2);//unlimitedEndDateTime+2

            //比较第一次生命时间+2小时   和   当前时间
            if (currentTime.CompareTo(unlimitedEndDateTimeAdd2) > 0)
            {
                Debug.Log("当前时间 大于 上次无限生命加两个小时，无限生命已过期");
                //已经过期
            }
            else///还没过期内
            {
                // now + (end − now) equals the end itself. Example: start 10:00, now 11:30 gives
                // ts 0:30, so ENDTIME becomes 12:00 and ENDTIME_START becomes 11:30.
                TimeSpan ts = unlimitedEndDateTimeAdd2.Subtract(currentTime);//相差时长

                DateTime unlimitedEndTimeCurrentDateAdd2 = currentTime.AddTicks(ts.Ticks);//无限生命结束时间
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME, unlimitedEndTimeCurrentDateAdd2.ToString());//无限生命结束时间=第一次无限生命结束两个小时后的时间
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME_START, currentTime.ToString());//无限生命开始时间=当前时间
            }
        }

        //在原有的时间基础上，添加时长==========
        if (count <= 0) return;
        
        // This may be the end time just written by the first phase, which is why the first phase
        // must come before this read.
        string unlimitedEndDateTimeString1 = ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME);
        // With no stored end, the fallback equals currentTime, so the comparison below returns 0
        // and the else branch extends from now.
        if (string.IsNullOrEmpty(unlimitedEndDateTimeString1)) unlimitedEndDateTimeString1 = timeFlagString;
        DateTime unlimitedEndDateTime1 = Convert.ToDateTime(unlimitedEndDateTimeString1);
        Debug.Log("count-------------------="+count);
            // A live window is extended from its end, otherwise from now. Example with count 3 at
            // 11:30: a stored end of 12:00 becomes 15:00, while a stored end of 09:00 gives 14:30.
            if (unlimitedEndDateTime1.CompareTo(currentTime) > 0)
            {
                //未来时间
                DateTime endTimeAddHours = unlimitedEndDateTime1.AddHours(count);
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME, endTimeAddHours.ToString());

                // Both branches reset the start to now and refill lives, so the only difference
                // between them is the base the hours are added to.
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME_START, currentTime.ToString());//无限生命开始时间
                GameInfoManager.CreateInstance().AddLivesToFull();
                Debug.Log("unlimitendEdnDateTime 111= " + unlimitedEndDateTime1.ToString());

            }
            else
            {
                DateTime currentTimeAddHours = currentTime.AddHours(count);
                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME, currentTimeAddHours.ToString());

                ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME_START, currentTime.ToString());//无限生命开始时间
                Debug.Log("currentTimeString 111= " + currentTimeAddHours.ToString());

                GameInfoManager.CreateInstance().AddLivesToFull();
            }
    }


    /// <summary>
    /// Maps a purchase type to a GaAnalyticsV4 label. The three outside props share
    /// LABEL_BOOSTEROUT and the four inside props share LABEL_BOOSTERIN.
    /// </summary>
    public static string GetGAActionType(FruitGoStore.PurchaseProductType purchaseType)
    {

        if (purchaseType == FruitGoStore.PurchaseProductType.MapIcon)
        {
            return GaAnalyticsV4.LABEL_MAPICON;
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.coins)
        {
            return GaAnalyticsV4.LABEL_COINS;
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.NoAdsAfterPurchase_store)
        {
            return GaAnalyticsV4.LABEL_NOADS_AFTER_PURCHASE;//"NoAdsAfterPurchase";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propOutSide_Add5Moves
            || purchaseType == FruitGoStore.PurchaseProductType.propOutSide_BombFruit
            || purchaseType == FruitGoStore.PurchaseProductType.propOutSide_RainbowFruit
            )
        {
            return GaAnalyticsV4.LABEL_BOOSTEROUT;//"BoosterOut";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propInSide_ColumnBreaker
            || purchaseType == FruitGoStore.PurchaseProductType.propInSide_Hammer
            || purchaseType == FruitGoStore.PurchaseProductType.propInSide_RowBreaker
            || purchaseType == FruitGoStore.PurchaseProductType.propInSide_Switcher
            )
        {
            return GaAnalyticsV4.LABEL_BOOSTERIN;//"BoosterIn";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propFail_Add5Moves)
        {
            return GaAnalyticsV4.LABEL_PLAYON20;//Add5Moves
        }
        else if(purchaseType == FruitGoStore.PurchaseProductType.addLife)
        {
            return GaAnalyticsV4.LABEL_LIVES;
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.levelRush_Rejoin)
        {
            return GaAnalyticsV4.LABEL_LEVELRUSH_REJOIN;
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.WinStreak_Rejoin)
        {
            return GaAnalyticsV4.LABEL_WINSTREAK_REJOIN;
        }
        // Any type not tested above, such as propOutSide_promotion or propFail_Add5Second, gets
        // "Unknow".
        return "Unknow";
    }

    /// <summary>
    /// Returns the same digits as the DottingValue source constants, written as literals. For
    /// example MapIcon gives "3" (SOURCE_INTO_STORE_MAPSCENE), the seven prop types give "6"
    /// (SOURCE_INTO_STORE_BUYPROP) and add5InSide_promotion gives "104". Changing a constant means
    /// changing the literal here as well. No branch returns "105".
    /// </summary>
    public static string GetEventSource(FruitGoStore.PurchaseProductType purchaseType)
    {

        if (purchaseType == FruitGoStore.PurchaseProductType.MapIcon)
        {
            return "3";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.coins)
        {
            return "4";
        }
        else if (
         purchaseType == FruitGoStore.PurchaseProductType.propOutSide_Add5Moves
            || purchaseType == FruitGoStore.PurchaseProductType.propOutSide_BombFruit
            || purchaseType == FruitGoStore.PurchaseProductType.propOutSide_RainbowFruit
            || purchaseType == FruitGoStore.PurchaseProductType.propInSide_ColumnBreaker
            || purchaseType == FruitGoStore.PurchaseProductType.propInSide_Hammer
            || purchaseType == FruitGoStore.PurchaseProductType.propInSide_RowBreaker
            || purchaseType == FruitGoStore.PurchaseProductType.propInSide_Switcher
            )
        {
            return "6";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propFail_Add5Moves)
        {
            return "1";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propOutSide_promotion)
        {
            return "5";//promotion
        }else if( purchaseType == FruitGoStore.PurchaseProductType.propFail_Add5Second)
        {
            return "2";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.levelRush_Rejoin)
        {
            return "7";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.WinStreak_Rejoin)
        {
            return "8";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.add5InSide_promotion)
        {
            return "104";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propOutSide_promotion_frist)
        {
            return "101";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propOutSide_promotion_nomal)
        {

            return "102";
        }
        else if (purchaseType == FruitGoStore.PurchaseProductType.propOutSide_promotion_entrance)
        {
            return "103";
        }
        // Types not listed, such as addLife and NoAdsAfterPurchase_store, get "0" here, even
        // though GetGAActionType has labels for both.
        return "0";
    }
}
