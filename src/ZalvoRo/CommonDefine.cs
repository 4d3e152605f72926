/*
 * Central table of game-wide values: level and board limits, target type codes, layer depths,
 * resource paths, storage key names, display values and configuration server endpoints. Most
 * members are strings used as keys for PlayerPrefs or ArchiveManager. A few writable static
 * fields, such as hasUsedOneMove, isChessElimForGameOver and EnterGameHighestPassedLevel, act as
 * shared runtime state that any code can change. Const members are compiled into the code that
 * uses them, while static fields are read at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalvoRo
{
    public class CommonDefine
    {
        /// <summary>
        /// Writable static, unlike the const MAX_LEVEL, so other code can reassign it at runtime.
        /// </summary>
        public static int DEFAULT_LEVEL = 800; 
        public const int MAX_LEVEL = 280;
        public static int ORIGINAL_IMAGE_COUNT = 90;	   // 原始图片数量
        /// <summary>
        /// A shared mutable List. Adding or removing entries changes it for every caller. From 13
        /// on, the values rise in steps of 11.
        /// </summary>
        public static List<int> COULD_BACKGROUND_INDEX = new List<int>() { 5, 13, 24, 35, 46, 57, 68, 79, 90, 101, 112 };
        public static int DIALLYSPIN_START_LEVEL = 6;   //类型领取开始关卡
        public static int DIALLYSPIN_CD_HOUR = 18;      //类型领取cd 时间

        /// <summary>
        /// Rows and columns are separate fields, so one can change without the other; both are 9
        /// here.
        /// </summary>
        public static int MapMaxColumns = 9;  // 关卡地图最大 9x9
        public static int MapMaxRows = 9;
        /// <summary>
        /// Equal to the number of single-letter color targets below: R, B, G, Y, O and P.
        /// </summary>
        public static int ChessColorCount = 6;
        /// <summary>
        /// Const, so code using these limits must be recompiled after a change.
        /// </summary>
        public const int PROMOTION_LIMIT_LEVEL = 3;
        public const int PROMOTION_LIMIT_LOOPS = 2;
        public static float DropSpeed = 0.1f;
        public static float DropDelay = 0.5f;

        ////////////////////////////////////////Ads////////////////////////////////////////
        public const string AdmobUnitIdGame = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

        // 通用目标类型
        public static Vector2 vectorInfinity = new Vector2(-2147483648, -2147483648);
        /// <summary>
        /// Targets are compared as strings, so these exact values matter. Some contain spaces, such
        /// as "Line Fruit", and several differ from their field names, such as Universal for "Color
        /// Fruit".
        /// </summary>
        public static string Target_Red = "R";
        public static string Target_Blue = "B";
        public static string Target_Green = "G";
        public static string Target_Yellow = "Y";
        public static string Target_Orange = "O";
        public static string Target_Purple = "P";
        public static string Target_Ice = "Ice";
        public static string Target_Cream = "Cream";
        public static string Target_FireFly = "FireFly";
        public static string Target_Cake = "Cake";
        public static string Target_Gingerbread = "Gingerbread";
        public static string Target_Duck = "Duck";
        public static string Target_Football = "Football";
        public static string Target_Fence = "Fence";
        public static string Target_Pectin = "Pectin";
        public static string Target_TransparentPaper = "TransparentPaper";
        public static string Target_LineElim = "Line Fruit";
        public static string Target_TNTElim = "TNT Fruit";
        public static string Target_Universal = "Color Fruit";
        public static string Target_LineSwapLine = "Line Swap Line";
        public static string Target_LineSwapTNT = "Line Swap TNT";
        public static string Target_UniversalSwapUniversal = "Universal Swap Universal";
        public static string Target_Pai = "Pai";
        
        ///////////////////////////Canvas图层规定///////////////////////////
        public static float ZPosition_Grid = 0.0f;
        public static float ZPosition_RotateTransfer = 0.0f;
        public static float ZPosition_Chess = 0.0f;
        public static float ZPosition_Exit = 0.0f;
        public static float ZPosition_Portal = 0.0f;
        ///////////////////////////Canvas图层规定///////////////////////////

        ////////////////////////////////////////加载资源路径////////////////////////////////////////
        public static string TargetConfigPath = "Config/TargetConfig";
        public static string BossResourcePath = "Textures/Boss";
        public static string GameBackgroundResourcePath = "Textures/Game/Background";
        ////////////////////////////////////////加载资源路径////////////////////////////////////////

        ////////////////////////////////////////通用PlayerPrefs////////////////////////////////////////
        public static string SOUND = "SOUND";
        public static string MUSIC = "MUSIC";
        public static string NOTICE = "NOTICE";
        public static string JEWELBOX = "JEWELBOX"; //宝箱

        /// <summary>
        /// Key for a time value; GIFTBOX1 and GIFTBOX2 keys below come in pairs, one for each box.
        /// </summary>
        public static string GIFTBOX_LASTSHOWTIME = "GIFTBOXLASTSHOWTIME";
        public static string GIFTBOX1_LEVEL = "GIFTBOX1_LEVEL"; //记录宝箱1弹出时的玩家关卡，用以计算变灰时间
        public static string GIFTBOX2_LEVEL = "GIFTBOX2_LEVEL"; //记录宝箱2弹出时的玩家关卡，用以计算变灰时间
        public static string GIFTBOX1_LEVEL_CLICKED = "GIFTBOX1_LEVEL_CLICKED"; //记录玩家弹出宝箱1后是否点击过
        public static string GIFTBOX2_LEVEL_CLICKED = "GIFTBOX2_LEVEL_CLICKED"; //记录玩家弹出宝箱2后是否点击过

        public static string GIFTBOX_UNLIMITEDLIFE_STARTTIME = "GIFTBOX_UNLIMITEDLIFE_STARTTIME";
        public static string GIFTBOX_UNLIMITEDLIFE_ENDTIME = "GIFTBOX_UNLIMITEDLIFE_ENDTIME";
        public static string GIFTBOX_UNLIMITEDLIFE_ENDTIME_START = "GIFTBOX_UNLIMITEDLIFE_ENDTIME_START"; //记录宝箱1开始倒计时时间

        /// <summary>
        /// The two GA keys are separate per box, so showing one box does not mark the other.
        /// </summary>
        public static string GIFTBOX_UNLIMITEDLIFE_HASSEND = "GIFTBOX_UNLIMITEDLIFE_HASSEND";
        public static string GIFTBOX_SHOW_GA1 = "GIFTBOX_SHOW_GA1";
        public static string GIFTBOX_SHOW_GA2 = "GIFTBOX_SHOW_GA2";

        //LevelRush倒计时存储
        public static string LEVELRUSH_ENDTIME = "LevelRushEndTime";

        ////////////////////////////////////////通用自定义显示值////////////////////////////////////////
        public static string FEEDBACK_EMAIL = "feedback@support.example";
        public static string VERSION_NAME = "1.8.00";
        public static string LevelRateButtonClicked = "LevelRated";
        public static string FruitGoGpURl = "https://play.google.com/store/apps/details?id=com.qualabex.fruit.puzzle.match";
        /// <summary>
        /// Starts with &amp;, so it only makes a valid query when added to a URL that already has
        /// parameters, such as FruitGoGpURl. The nested separators are percent-encoded so they stay
        /// inside the one referrer value.
        /// </summary>
        public static string RateGpUrlReffer = "&referrer=utm_source%3DFruitGo%26utm_medium%3DRate";
        /// <summary>
        /// Same form as RateGpUrlReffer, with its own medium and campaign values.
        /// </summary>
        public static string FBShareReffer = "&referrer=utm_source%3DFruitgo%26utm_medium%3DFBShare%26utm_campaign%3DSharelevels";

        public const string Key_Add5MovesPropAnimShow = "hasShowAdd5MovesPropAnimator"; //该key前缀必须统一
        public const string Key_UniversalPropAnimShow = "hasShowUniversalPropAnimator"; //先consts 再加入list中， 不稳定
        /// <summary>
        /// Same pattern as the two keys above: hasShow, then the prop name, then Animator.
        /// </summary>
        public const string Key_TNTPropAnimshow = "hasShowTNTPropAnimator";

        //新手引导 , 已废弃 废弃时间点2017年6月30日16:37:24
        public const string KeyElimOneTeach = "ElimOne_HasTeach";
        public const string KeyElimRowTeach = "ElimRow_HasTeach";
        public const string KeyElimColumTeach = "ElimColum_HasTeach";
        public const string KeySwapChessTeach = "SwapChess_HasTeach";


        //废弃引导
        public const string KeyElimOneTeachGiveCoin = "ElimOne_HasTeach_GiveCoin";
        public const string KeyElimRowTeachGiveCoin = "ElimRow_HasTeach_GiveCoin";
        public const string KeyElimColumTeachGiveCoin = "ElimColum_HasTeach_GiveCoin";
        public const string KeySwapChessTeachGiveCoin = "SwapChess_HasTeach_GiveCoin";
        public const string KeyAdd5MovesTeachGiveCoin = "Add5Moves_HasTeach_GiveCoin";
        public const string KeyTNTTeachGiveCoin = "TNT_HasTeach_GiveCoin";
        public const string KeyUniversalTeachGiveCoin = "Universal_HasTeach_GiveCoin";

        //新手引导2017年6月30日16:29:39
        public static bool hasUsedOneMove = false; //制定策划案 不在修改
        /// <summary>
        /// The stored values name levels lv16 and lv11, while the field names say Boss and Ice.
        /// </summary>
        public const string KeyBossPassed = "lv16TeachPassed";
        public const string KeyIcePassed = "lv11TeachPassed";

        public const string KeyLv5SendCoins = "Lv5SendCoins";

        public const string Key_HasShowRejoin = "has_show_Rejoin_dialog"; //记录玩家是否已经弹出过楼再来一次的弹窗
        /// <summary>
        /// Key value and field name differ in wording; callers must use the field, not retype the
        /// string.
        /// </summary>
        public const string Key_IsInLvRejoin = "isInLevelRushRejoin";

        public const string Key_WS_ShowMainUIOnce = "Key_WS_ShowMainUIOnce";

        public static float hideTipCanvasAnimWaitSec = 0.4f;
        /// <summary>
        /// Writable runtime flag shared by any code that reads it; it starts false on each launch.
        /// </summary>
        public static bool isChessElimForGameOver = false;

        public static string KEY_BOOL_HAS_PURCHASEED = "key_bool_has_purchaseed";
        public static string KEY_BOOL_LOG_SWITCH = "key_bool_log_switch";
        public static string LAST_SYNC_COMMON_CONFIG = "last_sync_common_config";

        /// <summary>
        /// Runtime value starting at 0 on each launch; it is not a storage key.
        /// </summary>
        public static int EnterGameHighestPassedLevel = 0;
        public const string LastRecordCountdownTime = "LastRecordCountdownTime";

        /// <summary>
        /// //每日免费转盘标签
        /// </summary>
        public const string LastClickDailySpinnerTime = "LastClickDailySpinnerTime"; //上一次点击免费转盘时间key
        /// <summary>
        /// The daily spinner and the ad spinner have separate time keys, so each keeps its own
        /// timestamp.
        /// </summary>
        public const string LastAdRewardSpinnerTime = "LastAdRewardSpinnerTime"; //上一次领取广告转盘时间key
        public const string isAdRewardSpinnerUse = "isAdRewardSpinnerUse"; //广告转盘可用状态key
        //新手引导
        public const string ISFIRSTENTER = "ISFIRSTENTER";

        //奖励宝箱
        public const string LastDailyTreasureChestTime = "LastDailyTreasureChestTime"; //上一次领取每日奖励宝箱时间key

        // 配置中心，URL请求常量定义
        public const string DEVI_PRIMARYKEY = "devi_primarykey"; // 设备记录主键
        public const string DEVI_LANGUAGE = "devi_language";
        public const string DEVI_COUNTRYCODE = "devi_country";
        public const string SIMCARD_COUNTRYCODE = "simcard_countrycode";
        public const string DEVI_IMSI = "devi_imsi";
        public const string DEVI_IMEI = "devi_imei";
        public const string DEVI_MAC = "devi_mac";
        public const string DEVI_OSVERISON = "devi_osversion";
        public const string DEVI_GAMEVERSION = "devi_gameversion";
        public const string DEVI_MODEL = "devi_model";
        public const string DEVI_BUILDID = "devi_buildid";
        public const string DEVI_ANDROIDID = "devi_androidid";
        public const string CSV_ROW_NUMBER = "sheet_csv_row_number";
        /// <summary>
        /// Every host base here ends with /fg/, so request paths are added directly, with no
        /// leading slash.
        /// </summary>
        public const string COMMON_HOST_formal = "https://config.example/BOSS_COM_CBP/fg/";           // 配置中心域名 正式
        public const string COMMON_HOST_release_foreign = "http://203.0.113.20:8080/BOSS_COM_CBP/fg/";  // 配置中心域名 发布版本
        public const string COMMON_HOST_release_Inland = "http://203.0.113.10:8081/BOSS_COM_CBP/fg/";  // 配置中心域名 发布版本
        public const string COMMON_HOST_Developer_Pc_Local_Server = "http://203.0.113.30:8080/BOSS_COM_CBP/fg/";  // 配置中心域名 本地开发
        /// <summary>
        /// Always returns the formal host. The release, local and test hosts, and
        /// ApplicationConfig.enableFormallyEnvironment, are not used here, so choosing another
        /// environment means changing this getter.
        /// </summary>
        public static string COMMON_HOST {
            get { return CommonDefine.COMMON_HOST_formal; }
        }
        public const string server_test_url = "http://203.0.113.10:8081/BOSS_COM_CBP/fg/";//测试
        public const string test_3 = "http://203.0.113.40:8080/BOSS_SUPPORT_CBP/fg/";


        // 临时打点数据属性
        public const string KEY_INT_LEVEL_FOR_GIFT = "key_int_level_for_gift"; // 存储显示宝箱的关卡ID
        public const string KEY_LAST_SHOW_PROMOTION = "key_last_show_promotion"; // 存储最后一次显示Promotion入口的时间
        public const string KEY_LAST_SHOW_PROMOTION_FROM_STATUS_CHANGE = "key_last_show_promotion_from_status_change"; // 存储显示PromotionCountDown的时间
        public const string KEY_INT_PROMOTION_NO = "key_int_promotion_no"; // 存储进出Promotion的序列
        public const string KEY_INT_PROMOTION_SHOW_STATUS = "key_int_promotion_show_status"; // 存储进出Promotion的状态 0代表黑屏 1代表显示入口 2代表不显示入口
        /// <summary>
        /// Boolean key alongside the integer status key above; the two are stored separately.
        /// </summary>
        public const string KEY_BOOL_CAN_SHOW_PROMOTION = "key_bool_can_show_promotion";
        public const string KEY_N_TIMES = "store_show_n"; // 针对通关弹出存储当前发生的次数
        public const string KEY_N_PROMOTION_TIMES = "promotion_show_n"; // 存储Promotion入口出现的次数
        public const string PROMOTION_LOOP_TIMES = "promotion_loop_times"; // 存储Promotion直接进去时的标记
        public const string PROMOTION_ACTIVE_TIME = "promotion_active_time"; // 存储Promotion直接进去时的时间
        public const string PROMOTION_LAST_POSITION = "promotion_last_position"; // 存储进出Promotion时的场景位置positionX1_positionX2

        ////////////////////////////////////////////通用PlayerPrefs////////////////////////////////////////////

        // 个人产品推广需求配置
        public const string LAST_START_TIME = "Last_Start_Time";
        public const string TOTAL_PLAY_TIME = "Total_Play_Time";

        //活跃用户event key
        public const string USER_ACTIVE_ACTIVETIME =            "User_Active_ActiveTime";
        public const string USER_ACTIVE_LASTSENDDAY =           "User_Active_LastSendDay";
        public const string USER_ACTIVE_TOTALTIMESPEEDED =      "User_Active_TotalTimeSpeeded";
        public const string USER_ACTIVE_ACTIVE_WRITING_RATE =   "User_Active_ActiveTime_Writing_Rate";
    }
}
