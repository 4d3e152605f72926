/*
 * Keeps the player's saved progress as strings in ArchiveManager under fixed keys: coins, lives,
 * tool counts, level scores and stars, the highest passed level, and reward-video counts. Each
 * read parses the stored string, and an empty value falls back to a default. CreateInstance lazily
 * makes one shared instance, and coin and tool changes are sent to subscribers through
 * MyCoinChanged and MyToosChanged. Lives come back at one per 20 minutes: the lifeAmount getter
 * runs RefreshLifeTimeStamp, which turns the time since a saved timestamp into refills and carries
 * the leftover countdown forward. Fail counts for the current level are kept in memory and drive
 * the video-offer and activity flags.
 */
using System;
using UnityEngine;

namespace ZalvoRo
{
	public class GameInfoManager
	{
		public enum ShowVideoType
		{
			GameStartRewardProps = 0,
			FailedFiveStep = 1,
		}

		/// <summary>
		/// Held only in memory and never archived, so fail counts start again on each run.
		/// </summary>
		private class LevelFailTimeStatistical
		{
			public int level;
			public int failTimes;
			public bool isClick;

			public LevelFailTimeStatistical(){}

			public void InitLevelFailTimeStatistical(int level)
			{
				this.level = level;
				failTimes = 0;
				isClick = false;
			}
		}

		public delegate void OnCoinChangedListener(int changeCoins);
		public delegate void OnToolsChangedListener(int toolsId, int toolsChangedCount);
		public event OnCoinChangedListener MyCoinChanged;
		public event OnToolsChangedListener MyToosChanged;

		private static GameInfoManager _instance = null;
		private bool hasAddCoinsEvent;
		/// <summary>
		/// These arrays are static and reused, and GetLifeTimeStamp returns refillMinuteAndSecond
		/// itself, so a caller's array is overwritten by the next call.
		/// </summary>
		private static int[] refillMinuteAndSecond;
		private static int[] finalMinuteAndSecond;
		private static int lifeRefilledAmount;

		/// <summary>
		/// The highest passed level read once, when the instance is created, and also copied to
		/// CommonDefine.
		/// </summary>
		private readonly int enterGameHighestPassedLevel;
		private LevelFailTimeStatistical failLevel;
		/// <summary>
		/// Static, so the login prompt from ExpendCoinsChangedEvent can be shown at most once per
		/// process.
		/// </summary>
		private static bool loginGuideShown;
		public int GameSceneSeeInterstitalAdCount;

		public bool isShownNoAdsTip;

		/// <summary>
		/// Reads highestPassedLevel from the archive, so the archive must already be readable on
		/// the first CreateInstance call.
		/// </summary>
		private GameInfoManager()
		{
			refillMinuteAndSecond = new int[2];
			finalMinuteAndSecond = new int[2];
			lifeRefilledAmount = 0;
			enterGameHighestPassedLevel = highestPassedLevel;
			CommonDefine.EnterGameHighestPassedLevel = enterGameHighestPassedLevel;
			failLevel = new LevelFailTimeStatistical();
		}

		/// <summary>
		/// Makes the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static GameInfoManager CreateInstance()
		{
			if (_instance == null) {
				_instance = new GameInfoManager();
			}
			return _instance;
		}

		#region 金币相关
		public int coinAmount {
			set {
				ArchiveManager.SetString("CoinsAmount", value.ToString());
				OnCoinChanged(-1);
			}
			get { 
				// Empty means no coins were ever saved, which is read as 0.
				string myAmount = ArchiveManager.GetString("CoinsAmount") == string.Empty ? "0" : ArchiveManager.GetString("CoinsAmount");
				int myCoinAmount = int.Parse(myAmount);
				return myCoinAmount;
			}
		}

		/// <summary>
		/// Shows the coins-to-login window only if coins were added through AddCoinsWithEvent, the
		/// prompt has not been shown in this process, tryGuideLogin is set and the user type is
		/// "0". The window is given uiClosed. If no window opens, uiClosed is called right away, so
		/// the caller gets it either way. The pending flag is cleared even when no window opens.
		/// </summary>
		public bool ExpendCoinsChangedEvent(bool tryGuideLogin = true, VoidDelegate uiClosed = null)
		{
			bool windowShown = false;
			if (!loginGuideShown && hasAddCoinsEvent) {
				hasAddCoinsEvent = false;
				loginGuideShown = true;
				if (tryGuideLogin && UserManager.Instance.UserType.Equals("0")) {
					CommonTipUI.Instance.ShowCoinsToLogin(uiClosed);
					windowShown = true;
				}
			}
			if (!windowShown && uiClosed != null) {
				uiClosed();
			}
			return windowShown;
		}

		public void AddCoinsWithEvent(int amount)
		{
			// Only a real gain arms the login prompt. Zero or negative amounts still change the
			// total but do not arm it.
			if(amount > 0){
				hasAddCoinsEvent = true;
			}
			AddCoins(amount);
		}

		/// <summary>
		/// 增加金币，参数为要增加的大小，当扣除金币时，参数传负数
		/// </summary>
		public void AddCoins(int amount)
		{
			// No lower bound is checked here, so a negative amount can take the total below zero,
			// unlike SpendCoins.
			int curCoinAmount = CreateInstance().coinAmount;
			curCoinAmount += amount;
			ArchiveManager.SetString("CoinsAmount", curCoinAmount.ToString());
			OnCoinChanged(amount);
		}
			
		/// <summary>
		/// Refuses and fires no event if the balance would go negative. For example, with 30 coins,
		/// SpendCoins(50) returns false and SpendCoins(30) leaves 0 and reports -30.
		/// </summary>
		public bool SpendCoins(int amount)
		{
			int curCoinAmount = CreateInstance().coinAmount;
			if (curCoinAmount - amount >= 0) {
				curCoinAmount -= amount;
				ArchiveManager.SetString("CoinsAmount", curCoinAmount.ToString());
				OnCoinChanged(-amount);
				return true;
			} else {
				return false;
			}
		}

		public void OnCoinChanged(int changeCoins)
		{
			if (MyCoinChanged != null) {
				MyCoinChanged(changeCoins);
			}
		}
		#endregion

		#region 体力相关
		public bool isLifeBarFull()
		{
			// 5 is the maximum number of lives used throughout this region.
			if(lifeAmount >= 5){
				return true;
			}else{
				return false;
			}
		}
			
		/// <summary>
		/// Reading this runs RefreshLifeTimeStamp first, so any time-based refills are stored
		/// before the count is returned.
		/// </summary>
		public int lifeAmount {
			get {
				RefreshLifeTimeStamp();
				return GetLifeAmount();
			}
		}
			
		/// <summary>
		/// 获取体力值
		/// </summary>
		private int GetLifeAmount()
		{
			// With no saved value, a player starts with a full 5 lives.
			string myLifeAmount = ArchiveManager.GetString("LifeAmount") == string.Empty ? "5" : ArchiveManager.GetString("LifeAmount");
			int myCurLifeAmount = int.Parse(myLifeAmount);
			return myCurLifeAmount;
		}

		/// <summary>
		/// 添加体力值
		/// </summary>
		public bool AddLives(int amount, bool needNotification)
		{
			int myCurLifeAmount = GetLifeAmount();
			if(myCurLifeAmount >= 5){
				if (needNotification) {
					SetNotification(false);
				}
				return false;
			}
			if (amount > (5 - myCurLifeAmount)) {
				myCurLifeAmount = 5;
			} else {
				myCurLifeAmount += amount;	
			}
			ArchiveManager.SetString("LifeAmount", myCurLifeAmount.ToString());
			if (needNotification) {
				SetNotification(true);
			}
			return true;
		}

		public void AddLivesToFull()
		{
			// Adds one life at a time until isLifeBarFull reports full. That check reads
			// lifeAmount, so it also applies time refills along the way.
			do
			{
				AddLives(1, false);
			}while(!isLifeBarFull());

			// 通知
			SetNotification(false);
		}

		/// <summary>
		/// 扣除体力值，参数为要扣除的大小
		/// return 是否成功
		/// </summary>
		public bool SpendLives(int amount)
		{
			int myCurLifeAmount = GetLifeAmount();

			if (IsInUnlimitedLife()) {
				if (myCurLifeAmount < 5) {
					AddLivesToFull();
				}
				return false;
			}
			if (myCurLifeAmount <= 0) {
				return false;
			}
			if (myCurLifeAmount == 5) {
				SetLifeTimeStamp(0, 0);
			}
			myCurLifeAmount -= amount;
			ArchiveManager.SetString("LifeAmount", myCurLifeAmount.ToString());
			SetNotification(true);
			return true;
		}

		/// <summary>
		/// 设置体力时间戳
		/// </summary>
		private void SetLifeTimeStamp(int countDownMinute, int countDownSecond)
		{
			//设置当前时间戳
			ArchiveManager.SetString("LifeCheckedTimeStamp", DateTime.Now.ToLocalTime().ToString());
			ArchiveManager.SetString("LifeCountDownMinuteDiff", (countDownMinute).ToString());
			ArchiveManager.SetString("LifeCountDownSecondDiff", (countDownSecond).ToString());
		}
			
		/// <summary>
		/// 获取体力时间戳，返回体力值为满状态时，返回值协议值为-1
		/// </summary>
		public int[] GetLifeTimeStamp()
		{
			// A full bar has nothing to count down, so both fields are -1.
			if(lifeAmount == 5){
				refillMinuteAndSecond[0] = -1;
				refillMinuteAndSecond[1] = -1;
				return refillMinuteAndSecond;
			}
				
			RefreshLifeTimeStamp();
			int amountDis = 5 - lifeAmount;

			// Time left is 20 minutes minus the countdown so far. For example, a carried countdown
			// of 13:10 gives 6:50 until the next life.
			TimeSpan finalSpan = new TimeSpan(0, 20, 0);
			TimeSpan countDownSpan = new TimeSpan(0, finalMinuteAndSecond[0], finalMinuteAndSecond[1]);
			TimeSpan leftTimeSpan = finalSpan.Subtract(countDownSpan);
			int minDiff = leftTimeSpan.Minutes;
			int secondDiff = leftTimeSpan.Seconds;

			// If the last refresh already restored at least as many lives as were missing, no
			// countdown is reported.
			if(amountDis <= lifeRefilledAmount){
				refillMinuteAndSecond[0] = -1;
				refillMinuteAndSecond[1] = -1;
			}else{
				refillMinuteAndSecond[0] = minDiff;
				refillMinuteAndSecond[1] = secondDiff;
			}
			return refillMinuteAndSecond;	
		}
			
		/// <summary>
		/// 核对时间戳，获取距离上次时间，刷新体力值
		/// </summary>
		private void RefreshLifeTimeStamp()
		{
			string curTime = DateTime.Now.ToLocalTime().ToString();
			DateTime parsedCurTime = Convert.ToDateTime(curTime);
			TimeSpan curTimeSpan = new TimeSpan(parsedCurTime.Ticks);

			string lastTickTimeStamp = ArchiveManager.GetString("LifeCheckedTimeStamp");
			if(lastTickTimeStamp == string.Empty)
			{
				finalMinuteAndSecond[0] = 0;
				finalMinuteAndSecond[1] = 0;
				return;
			}
			DateTime parsedLastTickTime = Convert.ToDateTime(lastTickTimeStamp);
			TimeSpan lastTickTimeSpan = new TimeSpan(parsedLastTickTime.Ticks);

			//计算时间差值(当前时间和上次计时时间)
			TimeSpan timeDiff = curTimeSpan.Subtract(lastTickTimeSpan);
			int dayDiff = timeDiff.Days;
			int hourDiff = timeDiff.Hours;
			int minDiff = timeDiff.Minutes;
			int secondDiff = timeDiff.Seconds;

			// A negative difference, such as when the clock was set back, counts as no time passed
			// instead of taking time off the countdown.
			if(dayDiff < 0){
				dayDiff = hourDiff = minDiff = secondDiff = 0;
			} else if(dayDiff == 0) {
				if(hourDiff < 0){
					hourDiff = minDiff = secondDiff = 0;
				} else if(hourDiff == 0) {
					if(minDiff < 0){
						minDiff = secondDiff = 0;
					} else if (minDiff == 0){
						if(secondDiff < 0){
							secondDiff = 0;
						}
					}
				}
			}

			//获得时间差值
			int countDownMinuteDis = int.Parse(ArchiveManager.GetString("LifeCountDownMinuteDiff"));
			int countDownSecondDis = int.Parse(ArchiveManager.GetString("LifeCountDownSecondDiff"));

			// 计算体力恢复
			int totalMin = minDiff + 60 * hourDiff + 24 * 60 * dayDiff + countDownMinuteDis;
			int totalSec = secondDiff + countDownSecondDis;
			totalMin += totalSec/60;
			totalSec %= 60;
			lifeRefilledAmount = totalMin/20;
			totalMin %= 20;

			SetLifeTimeStamp(totalMin, totalSec);
			// AddLives clamps at 5, so refills beyond the missing lives are dropped.
			AddLives(lifeRefilledAmount, false);
			finalMinuteAndSecond[0] = totalMin;
			finalMinuteAndSecond[1] = totalSec;
		}

		private void SetNotification(bool needSend)
		{
			// Does nothing unless the notice setting is 1. true schedules the local notification
			// and false cancels the lives-full one.
			if (PlayerPrefs.GetInt(CommonDefine.NOTICE) == 1) {
				if (needSend) {
					LocalNotification.PrepareNotification();
				} else {
					LocalNotification.CancelTimeFullNotification();
				}
			}
		}
		#endregion

		#region  限时体力无限相关
		/// <summary>
		/// Calling this also refills the bar when the unlimited period is still running, so a plain
		/// check has that side effect. An end time equal to now still counts as active.
		/// </summary>
		public bool IsInUnlimitedLife()
		{
			string giftBoxEndTime = ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME);
			if (string.IsNullOrEmpty(giftBoxEndTime)) {
				return false;
			} else {
				if (Convert.ToDateTime(giftBoxEndTime).CompareTo(DateTime.Now) >= 0) {
					if (!CreateInstance().isLifeBarFull()) {
						CreateInstance().AddLivesToFull();
					}
					return true;
				}
				return false;
			}
		}
		#endregion

		#region 道具相关
		private void ToolsChanged(int toosId, int toosChangedCount)
		{
			if (MyToosChanged != null) {
				MyToosChanged(toosId, toosChangedCount);
			}
		}

		/// <summary>
		/// 设置道具数量
		/// </summary>
		public void SetToosAmount(string toolName, int amount)
		{
			string key = toolName + "ToolAmount";
			string tooAmount = amount.ToString();
			ArchiveManager.SetString(key, tooAmount);
		}

		/// <summary>
		/// 增加道具，参数为要增加的道具名称和数量
		/// </summary>
		public void AddTools(string toolName, int amount)
		{
			int curToolAmount = GetToolAmount(toolName);
			curToolAmount += amount;

			string key = toolName + "ToolAmount";
			string tooAmount = curToolAmount.ToString();
			ArchiveManager.SetString(key, tooAmount);

			ToolsChanged(int.Parse(toolName), amount);
		}

		/// <summary>
		/// 扣除道具，参数为要扣除的道具名称和数量
		/// </summary>
		public void SpendTools(string toolName, int amount)
		{
			// The stored count is only lowered when there is enough, so it never goes below zero
			// here.
			int curToolAmount = GetToolAmount(toolName);
			if (curToolAmount - amount >= 0) {
				curToolAmount -= amount;
				string key = toolName + "ToolAmount";
				string tooAmount = curToolAmount.ToString();
				ArchiveManager.SetString(key, tooAmount);
			}
			ToolsChanged(int.Parse(toolName), -amount);
		}

		/// <summary>
		/// 获取道具数量
		/// </summary>
		public int GetToolAmount(string toolName)
		{
			string key = toolName + "ToolAmount";
			int curToolAmount = int.Parse(ArchiveManager.GetString(key) == string.Empty ? "0" : ArchiveManager.GetString(key));
			return curToolAmount;
		}
		#endregion

		#region 关卡相关
		public LevelStatus GetLevelStatus(int levelIndex)
		{
			// The level after the highest passed one is in progress. For example, with 12 passed,
			// level 13 is Underway, 12 and below are Completed, and 14 and up are UnCompleted.
			int maxPassLevel = highestPassedLevel + 1;
			if (levelIndex < maxPassLevel){
				return LevelStatus.Completed;
			} else if (levelIndex > maxPassLevel){
				return LevelStatus.UnCompleted;
			} else {
				return LevelStatus.Underway;
			}
		}

		/// <summary>
		/// 设置当前关卡,获得的分数，最高分数
		/// </summary>
		public void SetLevelHighestScore(int levelIndex, int score)
		{
			// Only a higher score is saved. Equal or lower scores leave the stored best unchanged.
			int curHighestScore = GetLevelHighestScore(levelIndex);
			if (score <= curHighestScore) {
				return;
			}
			string key = levelIndex.ToString() + "LevelHighestScore";
			string value = score.ToString();
			ArchiveManager.SetString(key, value);
		}

		/// <summary>
		/// 获得某一关卡最高分数
		/// </summary>
		public int GetLevelHighestScore(int levelIndex)
		{
			string key = levelIndex.ToString() + "LevelHighestScore";
			int score = int.Parse(ArchiveManager.GetString(key) == string.Empty ? "0" : ArchiveManager.GetString(key));
			return score;
		}

		/// <summary>
		/// 设置当前关卡，获得的星星数量
		/// </summary>
		public void SetLevelStars(int levelIndex, int starsAmount)
		{
			// Keeps only improvements and ignores counts above 3, so the stored value stays
			// between 0 and 3.
			int curHighestStar = GetLevelStars(levelIndex);
			if (starsAmount <= curHighestStar || starsAmount > 3) {
				return;
			}
			string key = levelIndex.ToString() + "LevelStars";
			string value = starsAmount.ToString();
			ArchiveManager.SetString(key, value);
		}

		/// <summary>
		/// 获得某一关卡获得的星星数量
		/// </summary>
		public int GetLevelStars(int levelIndex)
		{
			string key = levelIndex.ToString() + "LevelStars";
			int stars = int.Parse(ArchiveManager.GetString(key) == string.Empty ? "0" : ArchiveManager.GetString(key));
			return stars;
		}
			
		/// <summary>
		/// 获取玩家当前等级
		/// </summary>
		public int playerLevel {
			set {
				string level = value.ToString();
				ArchiveManager.SetString("PlayerLevel", level);
			}
			get { 
				int playerLevel = int.Parse(ArchiveManager.GetString("PlayerLevel") == string.Empty ? "1" : ArchiveManager.GetString("PlayerLevel"));
				return playerLevel;
			}
		}

		/// <summary>
		/// 获取玩家最高通过关卡
		/// </summary>
		public int highestPassedLevel {
			set {
				// Only ever rises. Setting a lower or equal level is ignored.
				int curHighestPassLevel = int.Parse(ArchiveManager.GetString("HighestPassedLevel") == string.Empty ? "0" : ArchiveManager.GetString("HighestPassedLevel"));
				if (value > curHighestPassLevel) {
					ArchiveManager.SetString("HighestPassedLevel", value.ToString());
				}
			}
			get { 
				int highestPassedLevel = int.Parse(ArchiveManager.GetString("HighestPassedLevel") == string.Empty ? "0" : ArchiveManager.GetString("HighestPassedLevel"));
				return highestPassedLevel;
			}
		}

		/// <summary>
		/// 玩家点击按钮 前往指定关卡
		/// </summary>
		public int headIconMoveLevel
		{
			set {
				// Like highestPassedLevel, this only moves forward.
				int tempHighLevel = int.Parse(ArchiveManager.GetString("HeadIconMoveLevel") == string.Empty ? "0" : ArchiveManager.GetString("HeadIconMoveLevel"));
				if (value > tempHighLevel) {
					ArchiveManager.SetString("HeadIconMoveLevel", value.ToString());
				}
			}
			get {
				int moveLevel = int.Parse(ArchiveManager.GetString("HeadIconMoveLevel") == string.Empty ? "0" : ArchiveManager.GetString("HeadIconMoveLevel"));
				return moveLevel;
			}
		}
			
		#endregion

		#region 视频统计，后四关推广用的
		/// <summary>
		/// 进入关卡或者输赢结束时设置是第几个失败关卡
		/// 失败offer推荐相关代码
		/// </summary>
		public void SetCurrentLevel(int level, bool isSuccess = false)
		{
			// Retrying the same level keeps its fail count but clears the video-click flag. Only a
			// win resets the count, and entering a different level starts fresh.
			if (failLevel.level == level) {
				failLevel.isClick = false;
				if (isSuccess) {
					failLevel.failTimes = 0;
					Debug.Log("FailTimesStatistics: Level successed. level = " + failLevel.level + ", failTimes = " + failLevel.failTimes);
				}
			} else {
				failLevel.InitLevelFailTimeStatistical(level);
				Debug.Log("FailTimesStatistics: Enter new level. this level = " + failLevel.level + ", failTimes = " + failLevel.failTimes);
			}
		}

		/// <summary>
		/// 失败关卡失败步数统计 失败offer推荐相关代码
		/// </summary>
		public void WhichLevelFail(int level)
		{
			// Counts only when the level matches the one set through SetCurrentLevel. Any other
			// level just logs an error.
			if (level == failLevel.level) {
				failLevel.failTimes++;
				Debug.Log("FailTimesStatistics: FailTimes add. level = " + failLevel.level + ", failTimes = " + failLevel.failTimes);
			} else {
				Debug.LogError("ThisTimeGameInfoManage: error. （调用错误，关卡不一致。）");
			}
		}

		/// <summary>
		/// 可以显示的视频类型 失败offer推荐相关代码
		/// </summary>
		public bool CanShowFailWatchVideo(ShowVideoType videoType)
		{
			// The fail count needed to offer a video: 1 for GameStartRewardProps, and 0 for
			// FailedFiveStep, so any count passes. The offer also needs a network connection and a
			// ready rewarded video.
			int num = 0;
			switch (videoType)
			{
			case ShowVideoType.GameStartRewardProps:
				num = 1;
				break;
			case ShowVideoType.FailedFiveStep:
				break;
			}

			if (failLevel.failTimes >= num) {
				if (CommonUtil.NotReachableNetWork()) {
					Debug.Log("failTimesStatistics: failTimes = " + failLevel.failTimes + ", but cant show failWatchVideo because no network.");
					return false;
				} else if (AdManager.Instance() == null || !AdManager.Instance().IsRewardVideoReady()) {
					Debug.Log("failTimesStatistics: failTimes = " + failLevel.failTimes + ", but cant show failWatchVideo because " + (AdManager.Instance() == null ? "AdManager is null." : "no Reward Video Ready."));
					return false;
				} else {
					Debug.Log("failTimesStatistics: failTimes = " + failLevel.failTimes + ", show failWatchVideo.");
					return true;
				}
			} else {
				return false;
			}
		}

		/// <summary>
		///点击看视频之后，置某一标记为真，此标记用于判断可显示匹配活动的环节 失败offer推荐相关代码
		/// </summary>
		public bool IsClickFailWatchVideo
		{
			set{
				failLevel.isClick = value;
			}
			get{
				return failLevel.isClick;
			}
		}

		/// <summary>
		/// failOffer活动。“开局给5步"的活动已经被WinStreakActive，LevelRushActive，StartingBoosterActive三组活动给替代。
		/// </summary>
		public bool CanShowFailAddFivePromotion
		{
			// Always false, so the five-moves offer is turned off.
			get{
				return false;
			}
		}

		/// <summary>
		/// 统计开局给予道具的效果：当前关卡可以被影响效果的集合
		/// 其实是下面三个属性的组合，每个属性占一个十进制位
		/// </summary>
		public string WhatActivity
		{
			get{
				// Packs the three flags into decimal digits: hundreds for WinStreak, tens for
				// StartingBooster, ones for LevelRush. For example, WinStreak plus LevelRush gives
				// 101 and so the WS_LR action.
				int myActivityVale = WinStreakActive ? 100 : 0;
				myActivityVale += StartingBoosterActive ? 10 : 0;
				myActivityVale += LevelRushActive ? 1 : 0;
				switch(myActivityVale){
				case 111:
					return GaAnalyticsV4.ACTION_WS_LR_SB_OUTOFMOVES;
				case 110:
					return GaAnalyticsV4.ACTION_WS_SB_OUTOFMOVES;
				case 101:
					return GaAnalyticsV4.ACTION_WS_LR_OUTOFMOVES;
				case 100:
					return GaAnalyticsV4.ACTION_WINSTREAK_OUTOFMOVES;
				case 11:
					return GaAnalyticsV4.ACTION_LR_SB_OUTOFMOVES;
				case 10:
					return GaAnalyticsV4.ACTION_STARTINGBOOSTER_OUTOFMOVES;
				case 1:
					return GaAnalyticsV4.ACTION_LEVELRUSH_OUTOFMOVES;
				case 0:
					return string.Empty;
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// WinStreak winStreak开局奖励道具活动
		/// </summary>
		public bool WinStreakActive
		{
			get{
				// LevelActData() is checked for null before mWindCount is read.
				return QSingleton<WinStreakLevelActivities>.Instance().IsInAct()
					&& QSingleton<WinStreakLevelActivities>.Instance().LevelActData() != null 
					&& QSingleton<WinStreakLevelActivities>.Instance().LevelActData().mWindCount > 0;
			}
		}

		/// <summary>
		/// WinStreak winStreak开局奖励道具活动达到的等级。不在活动中为-1
		/// </summary>
		public int WinStreakLevel
		{
			get{
				// Returns -1 outside the activity and 0 with no wins. Otherwise it returns the win
				// count capped at 7, so 9 wins report 7.
				if(QSingleton<WinStreakLevelActivities>.Instance().IsInAct()){
					if(QSingleton<WinStreakLevelActivities>.Instance().LevelActData() != null 
						&& QSingleton<WinStreakLevelActivities>.Instance().LevelActData().mWindCount > 0){
						int levelTemp = QSingleton<WinStreakLevelActivities>.Instance().LevelActData().mWindCount;
						return levelTemp > 7 ? 7 : levelTemp;
					}else{
						return 0;
					}
				}else{
					return -1;
				}
			}
		}


		/// <summary>
		///开局奖励道具场活动 失败offer推荐相关代码
		/// </summary>
		public bool StartingBoosterActive
		{
			get{
				// True only when the video offer is available and the player has clicked it for
				// the current level.
				return CanShowFailWatchVideo(ShowVideoType.GameStartRewardProps) && IsClickFailWatchVideo;
			}
		}

		/// <summary>
		///goldenpinata活动。（道具礼包）失败offer推荐相关代码
		/// </summary>
		public bool LevelRushActive
		{
			get{
				// Only a Christmas or normal level rush counts. It is active until the saved
				// trigger level is passed, and with no trigger level saved it counts as active.
				LevelRushManager.LevelRushType type = LevelRushManager.IsChristmasLevelRush();
				if(type == LevelRushManager.LevelRushType.ChristmasLevelRush || type == LevelRushManager.LevelRushType.NomalLevelRush){
					string tempString = ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL);
					int triggerLevel = 0;
					if(!string.IsNullOrEmpty(tempString)){
						triggerLevel = int.Parse(tempString);
						if(triggerLevel <= highestPassedLevel){
							return false;
						}else{
							return true;
						}
					}else{
						return true;
					}
				}else{
					return false;
				}
			}
		}
		#endregion

		#region 激励视频相关
		public bool willPlayRewardVideo()
		{
			// The count is of today's videos: a new day starts it again.
			if (!ArchiveManager.GetString(GameInfoDefine.RewardVideoPlayedTimeStamp).Equals(DateTime.Today.ToString())) {
				// Reset happens before the limit check, so the first call of a new day always
				// starts from 0.
				ResetRewardVideoCount();
			}
			return GetRewardVideoCount() < GameInfoDefine.RewardVideoDailyLimit;
		}

		public int GetRewardVideoCount()
		{
			string rewardVideoCountStr = ArchiveManager.GetString("RewardVideoCount");
			if(rewardVideoCountStr.Equals(string.Empty)){
				rewardVideoCountStr = "0";
			}
			return int.Parse(rewardVideoCountStr);
		}

		public void SetRewardVideoCount(int count)
		{
			ArchiveManager.SetString("RewardVideoCount", count.ToString());
		}

		/// <summary>
		/// Writes 0 and returns the count read back from the archive.
		/// </summary>
		public int ResetRewardVideoCount()
		{
			SetRewardVideoCount(0);
			return GetRewardVideoCount();
		}

		public void PlayedRewardVideoOnce()
		{
			// Stores today's date so willPlayRewardVideo can tell when a new day begins. The count
			// stops at 10.
			ArchiveManager.SetString("RewardVideoPlayedTimeStamp", DateTime.Today.ToString());
			int count = GetRewardVideoCount();
			if(count < 10){
				// 最加到10之后就不加了，以防意外
				count += 1;
				SetRewardVideoCount(count);
			}
		}
		#endregion
	}
}
