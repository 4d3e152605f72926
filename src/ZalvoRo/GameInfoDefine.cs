/*
 * Shared constants for the game economy and progress: string keys naming stored player state, plus
 * numeric costs, rewards, refill periods and limits. The stored data uses the key string, not the
 * constant's name.
 */
namespace ZalvoRo
{
    public class GameInfoDefine
    {
        /// <summary>
        /// The key string "CoinsAmount" differs from the constant name; stored data uses the
        /// string.
        /// </summary>
        public const string CoinAmount = "CoinsAmount";           //钱包
        public const string LifeAmount = "LifeAmount";            //生命
        /// <summary>
        /// The life cap. With LifeFullUsedCoins at 25, buying a full refill costs 25 coins.
        /// </summary>
        public const int LifeFullAmount = 5;
        public const int LifeFullUsedCoins = 25;      //满生命需要花费的金币数量
        public const int GameUseLife = 1;             //进入游戏消耗生命
        public const int LevelRushRejoinSpeendCoins = 10;
        public const int WinStreakRejoinSpeendCoins = 25;
        public const int InGameAdd5MovesUsedCoins = 25;

        /// <summary>
        /// Declared static rather than const, so it can change at run time, unlike
        /// InGameAdd5MovesUsedCoins, which has the same value.
        /// </summary>
        public static int COIN_ADD5_NEED = 25;
        public const int AddMoves = 5; 
        public const int Add3Moves = 3;       
        
        public const string LifeCheckedTimeStamp = "LifeCheckedTimeStamp"; //时间戳
        public const string LifeCountDownMinuteDiff = "LifeCountDownMinuteDiff";
        public const string LifeCountDownSecondDiff = "LifeCountDownSecondDiff";
        /// <summary>
        /// Used together with the three countdown keys above.
        /// </summary>
        public const int LifeRefillMinutePeriod = 20;
        
        public const int SeeAdGainCoins = 20;  //看广告获取的金币数量
        public const int SeeAdGainLifes = 1;   //看广告获取的生命数量



        public const string ToolAmount = "ToolAmount";      //循环获取道具数量

        public const string LevelStatus = "LevelStatus";      //关卡---是否通过
        public const string LevelHighestScore = "LevelHighestScore";     //关卡分数
        public const string LevelStars = "LevelStars";            //关卡星级
        public const int LevelFullStarsAmount = 3;

        public const string PlayerLevel = "PlayerLevel";
        public const string HighestPassedLevel = "HighestPassedLevel";     //最高关卡
        public const string HeadIconMoveLevel = "HeadIconMoveLevel";   //头像移动到关卡

        public static string SweetHugShowTimes = "SweetHugShowTimes";   // Sweet Hug Show Times
        public const string RewardVideoCount = "RewardVideoCount";
        public const string RewardVideoPlayedTimeStamp = "RewardVideoPlayedTimeStamp";
        public const int RewardVideoDailyLimit = 10;

        /// <summary>
        /// The key string "PlayedLevelCounts" has a trailing "s" that the constant name lacks.
        /// </summary>
        public const string PlayedLevelCount = "PlayedLevelCounts"; //游戏局数统计

        public const string NextShowAdLevel = "NextShowAdLevel";
        public const string LastAdShowTime = "LastAdShowTime";

        /// <summary>
        /// The key string differs from the constant name.
        /// </summary>
        public const string CAN_SHOW_SWEET_HUG = "CanShowSweetHugTip";
        public const int WatchVideoFailTimes = 1;
        public const int PushAddFivePromotionFailTimes = 2;
        public const int AddFiveFailVideoTimes = 4;
    }
}
