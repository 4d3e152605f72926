/*
 * Runs one level of the match game as a scene-wide singleton set in Awake. Start queues the map
 * build (grid, targets, then pieces), then checks lives and moves the state to Ready. StartGame
 * handles tutorials and props before moving to InGame. During play, other code reports collected
 * pieces through UpdateTarget, and moves through AddMoves. The controller keeps per-target
 * collected and total counts and the used and purchased move counters, and from these it decides
 * win, out-of-moves or out-of-time. A finished level then runs the celebration, the leftover-move
 * eliminations and, once, the settlement screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;

namespace ZalvoRo
{
	public class GameController : MonoBehaviour
	{
        /// <summary>
        /// Set in Awake, so other scripts reach this controller through GameController.Instance.
        /// Only the most recently awakened controller is kept.
        /// </summary>
        public static GameController Instance;
        public  Image	                    m_background;                   //游戏界面背景
		public  GameUI	                    m_GameUI;                       //游戏UI脚本
        public TargetTipUI                  m_TargetTipUI;
        public LevelGameOverTipUI           m_LevelGameOverTipUI;           //游戏目标达成UI脚本
        public LevelCompletedTipUI          m_LevelCompletedTipUI;          //过关成功提示UI脚本
        public LevelSettlementUI            m_LevelSettlementUI;
        public LevelFailedUI                m_LevelFailedUI;                //过关失败提示UI脚本
        public LevelEndGameUI               m_EndGameUI;                    //过关失败提示UI脚本

        public QuitGameTipUI                m_QuitGameTipUI;                //退出游戏窗口

        public SpecialAnim                  mSpecialAnim;                   //书特效脚本

        public LevelInfo			        levelInfo;		                //关卡信息

        public bool                         hasAddMoves = false;            //游戏中是否用过道具或者关卡进度条
        public bool                         haveNewDrop = false;            //是否有新的棋子从顶端掉落

		/// <summary>
		/// Remaining moves are always computed as levelInfo.gameInfo.moves + mPurchaseMoves -
		/// mUseMoves. For example, 20 + 5 - 24 leaves 1.
		/// </summary>
		private int					        mUseMoves           = 0;				//已用步数
		private int 				        mPurchaseMoves      = 0;				//已购步数
        private GamePurchaseState   mPurchaseMovesState  = GamePurchaseState.None;	//购买步数的方式

        /// <summary>
        /// Set by PurchaseMoves or PurchaseTime when mPurchaseMovesState is Video.
        /// </summary>
        private bool                        mHasVideoPurchase   = false;        //是否已经购买过视屏补充(一场只能购买一次)
        private int                         mGoldPurchaseCount  = 0;            //购买金币补充次数
        /// <summary>
        /// Set once leftover moves are being turned into eliminations, and cleared again when
        /// StartGame runs.
        /// </summary>
        private bool                        hasRemainMovesElim  = false;        //是否已经剩余一步爆炸变成特效后爆炸
        private bool                        isShowFinish        = false;

        private ActLevel                    subject             = new ActLevel();

        [HideInInspector]
        public int realUsedMoves = -1;

        /// <summary>
        /// StartGame sets this to 7 for early tutorial levels, or to the level id for levels 11 and
        /// 16. Tutorial code reads it through GetTempNumber.
        /// </summary>
        private int                         mTempNumber         = -1;

        public bool                         mFirstMove          = false;        //没有使用过

        /// <summary>
        /// Keys are target names and values are the counts collected so far. Each key also appears
        /// in mTotalTargetDic, because CreateTarget adds both together.
        /// </summary>
        private Dictionary<string, int>     mCollectTargetDic;                  //游戏采集目标列表
        /// <summary>
        /// Holds the required count per target. In boss levels each entry is -1, and the real goal
        /// is bossInfo.targetNum.
        /// </summary>
        private Dictionary<string, int>     mTotalTargetDic;                    //游戏总目标列表
        /// <summary>
        /// Targets whose totals were -1 in the level data. UpdateTotalTarget may only reset these.
        /// </summary>
        private List<string>                mDynamicCollectList;                //游戏动态目标列表

        public delegate void                GameStateEvents ();
        public event GameStateEvents        OnLevelLoaded;                   //游戏关卡加载完毕

        public delegate void                InsidePropsTeach();                //道具新手引导

        public event InsidePropsTeach       OnInSidePropsTeachProcess;

        private GameState                   mGameState = GameState.None;    //游戏状态
		private bool                        mInProcessing;			        //游戏操作状态(可以时true，不可时false)

        private RegenerateController m_RegenerateController = null;
        // 特效
        public SpecialAnim                  m_SpecialAnim;

        // Boss
        public GameObject m_Boss;

        /// <summary>
        /// Waits for the given delay, then applies the moves through PropsAddMoves. This lets
        /// several move props play their animations one after another.
        /// </summary>
        private IEnumerator DelayDoPropsAddMoves(int movesAdd, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            PropsAddMoves(movesAdd);
        }

        public void PropsAddMovesFor(int movesAdd)
        {
            // The shared delay counter starts at -1. The first call therefore waits 0 seconds, the
            // second 1 second, the third 2 seconds, and so on, which staggers the add-moves
            // effects.
            time++;
            StartCoroutine(DelayDoPropsAddMoves(movesAdd, time));
        }

        private void InitBossPositions()
        {
            // Asks every BossUI in the scene to recalculate its position. Null entries are
            // skipped.
            var images = FindObjectsOfType<BossUI>();
            foreach(var item in images)
            {
                if (item != null)
                    item.UpdatePosition();
            }
        }

        /// <summary>
        /// Delay counter used by PropsAddMovesFor. It is never reset during the level.
        /// </summary>
        float time = -1;
        void Awake()
        {
            Instance = this;
            m_RegenerateController = this.gameObject.AddComponent<RegenerateController>();
            // Takes the level chosen elsewhere. When none is set, a default level in chapter 2 is
            // used, so the scene can still run on its own.
            levelInfo = GameData.Instance.currentLevelInfo;
            if (levelInfo == null)
            {
                levelInfo = new LevelInfo();
                levelInfo.levelId = CommonDefine.DEFAULT_LEVEL;
                levelInfo.chapterId = 2;
            }

            //设置游戏背景
    		Texture2D texture = Resources.Load(string.Format("{0}{1}", CommonDefine.GameBackgroundResourcePath, levelInfo.chapterId)) as Texture2D;
			var sp = Sprite.Create(texture, new Rect(0, 0 , texture.width, texture.height), new Vector2(0.5f, 0.5f));
			sp.name = "Background" + levelInfo.chapterId.ToString();
			m_background.sprite = sp;
            m_Boss = GameObject.FindGameObjectWithTag("Boss");

            // Clears the global game-over elimination flag at the start of each level.
            CommonDefine.isChessElimForGameOver = false;
        }

		void Start ()
		{
            // The callback runs once CreateGameMap has finished. After that the grid, the targets
            // and the pieces exist, so Ready can show the target tip that reads mTotalTargetDic.
            TaskManager.Instance.AddTask(CreateGameMap(), delegate(bool manual) {
                // On a replay or a next-level start, lives are checked first. With no lives left,
                // the state stays as it is and a purchase dialog opens instead.
                if (GameData.Instance.isReplay || GameData.Instance.isNextBtn)
                {

                    if (GameInfoManager.CreateInstance().lifeAmount < 1)
                    {
                        int coinAmount = GameInfoManager.CreateInstance().coinAmount;
                        // With at least 25 coins, the coin purchase is offered. Otherwise the ad
                        // purchase is offered if a rewarded video is ready and the network is
                        // reachable, and a dialog without either option is shown if not.
                        if (coinAmount >= 25)
                        {
                            CommonTipUI.Instance.ShowPurchaseLifeByUseCoinsDialog(true);
                        }
                        else
                        {
                            GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REQUEST_GETLIVES);
                            if (AdManager.Instance().IsRewardVideoReady() && !CommonUtil.NotReachableNetWork())
                            {
                                CommonTipUI.Instance.ShowPurchaseLifeBySeeAdDialog(true);
                            }
                            else
                            {
                                CommonTipUI.Instance.ShowPurchaseLifeNoAdAndCoinsDialog(true);
                            }
                        }

                    }
                    else
                    {
                        // If the player replayed after quitting mid-level, which ShowQuitGame
                        // flags, the level task tip is shown first. Ready is entered only when
                        // that tip's callback runs.
                        if (GameData.Instance.isReplayFromExit)
                        {
                            GameData.Instance.isReplayFromExit = false;
                            CommonTipUI.Instance.ShowLevelTaskTip(levelInfo, "Game", delegate () {
                                SetGameState(GameState.Ready);
                            }, -2);
                        }
                        else
                            SetGameState(GameState.Ready);
                    }

                    // Both flags are cleared so that a later load of this scene does not repeat
                    // the life check.
                    GameData.Instance.isReplay = false;
                    GameData.Instance.isNextBtn = false;
                }
                else
                {
                    SetGameState(GameState.Ready);
                }
            });
            // Resets the global "a move has been used" flag, which AddMoves sets to true.
            CommonDefine.hasUsedOneMove = false;
		}

		//取得游戏状态
		public GameState GetGameState()
		{
			return mGameState;
		}

		//游戏操作状态
		public bool InProcessing
		{
			get{ return mInProcessing;}
			set{ mInProcessing = value; }
		}

		//设置游戏状态
		public void SetGameState(GameState state)
		{
			// The state is stored even when the UI references are missing. In that case the tips
			// are not hidden and no state-specific actions run.
			mGameState = state;
            if (m_TargetTipUI == null || m_LevelCompletedTipUI == null)
                return;
            //# 游戏状态
            m_TargetTipUI.gameObject.SetActive(false);
            m_LevelCompletedTipUI.gameObject.SetActive(false);
			switch (mGameState)
			{

				case GameState.Ready:
			        // Ready requests the interstitial ad and subscribes the win-streak observer.
			        // It also hides the in-game target bar while the target tip is displayed.
			        AddAdmobAd();
				    AddGameStateListener();
                    m_GameUI.m_TargetUI.gameObject.SetActive(false);
                    m_TargetTipUI.Show(mTotalTargetDic);
					break;
			    case GameState.InGame:
                    m_GameUI.m_TargetUI.gameObject.SetActive(true);
			        break;
			    default:
			        break;
			}
		}

		//取得已用步数
	    public int useMoves
		{
			get { return mUseMoves; }
        }
        
        //创建游戏地图
        IEnumerator CreateGameMap()
        {
            // Waiting for end of frame between steps lets the grid exist before targets are built
            // and pieces are placed. CreateTarget reads the grid's pectin count.
            yield return new WaitForEndOfFrame();
            GridManager.Instance.CreateGrid();
            CreateTarget();

            yield return new WaitForEndOfFrame();
            ChessManager.Instance.CreateGridChess();
        }

        //开始游戏
        public void StartGame()
        {
            // 设置新手引导
            if (levelInfo.levelId < 6 && levelInfo.levelId == GameInfoManager.CreateInstance().highestPassedLevel + 1)
            {
                mTempNumber = 7;
                StartCoroutine(SetTutorial());
            }
            else if (OnInSidePropsTeachProcess != null)
            {
                OnInSidePropsTeachProcess();
            }
            else if (levelInfo.levelId == 11 && GameInfoManager.CreateInstance().highestPassedLevel == (11 - 1) ||
                levelInfo.levelId == 16 && GameInfoManager.CreateInstance().highestPassedLevel == (16 - 1))
            {
                mTempNumber = levelInfo.levelId;
                StartCoroutine("SetTutorial");
            }

            // 处理道具
            ProcessSelectRewardProps();

            SetGameState(GameState.InGame);
            // Clears the flag so leftover-move handling starts fresh this level.
            hasRemainMovesElim = false;
        }

        void ProcessSelectRewardProps()
        {
            // 处理选择的道具和奖励道具
            List<PropsInfo> mPropsList = new List<PropsInfo>();

            if (GameData.Instance.selectPropsList != null && GameData.Instance.selectPropsList.Count > 0)
            {
                IEnumerable<PropsInfo> query = mPropsList.Concat(GameData.Instance.selectPropsList);
                mPropsList = query.ToList();

            }

            if (GameData.Instance.rewardPropsList != null && GameData.Instance.rewardPropsList.Count > 0)
            {
                IEnumerable<PropsInfo> query = mPropsList.Concat(GameData.Instance.rewardPropsList);
                mPropsList = query.ToList();
            }

            if (mPropsList != null && mPropsList.Count > 0)
            {
                // The comparison at the bottom of the class sorts in ascending propsId order. For
                // example, ids 7, 2, 5 are applied as 2, 5, 7.
                mPropsList.Sort(comparison);
                UsePropsFromList(mPropsList);
            }
        }
        void ProcessRewardProps()
        {
            // 处理奖励道具
            if (GameData.Instance.rewardPropsList != null && GameData.Instance.rewardPropsList.Count > 0)
            {
                GameData.Instance.rewardPropsList.Sort(comparison);
                UsePropsFromList(GameData.Instance.rewardPropsList);
            }
        }
        void UsePropsFromList(List<PropsInfo> selectPropsList)
        {
            for (int i = 0; i < selectPropsList.Count; i++)
            {
                PropsInfo info = selectPropsList[i];
                if (info.effectType == PropsEffectType.AddMoves || info.effectType == PropsEffectType.Add3Moves) // 加5步
                {
                    // AddMoves grants 5 moves and Add3Moves grants 3. Every move bonus is queued
                    // through the staggered delay counter.
                    PropsAddMovesFor(info.effectType == PropsEffectType.AddMoves ? 5 : 3);
                }
                else
                {
                    UsePropsController.Instance.CreatePropsSpecicalChess(info);
                }
            }
        }

        //创造目标
        void CreateTarget()
		{
            // Rebuilds all three target collections each time, so the latest CreateTarget call
            // determines the targets.
            mCollectTargetDic   = new Dictionary<string, int>();
            mTotalTargetDic     = new Dictionary<string, int>();
            mDynamicCollectList = new List<string>();
            // A boss level takes its target names from bossInfo and ignores gameInfo.target.
            // Dictionary.Add throws if a name appears twice in either list.
            var bossInfo        = levelInfo.gameInfo.bossInfo;
            if (bossInfo != null)
            {
                // Boss
                var targets = bossInfo.targetList;
                if (targets != null)
                {
                    foreach(var target in targets)
                    {
                        mTotalTargetDic.Add(target, -1);
                        mCollectTargetDic.Add(target, 0);
                    }
                }

            }
            else if (levelInfo.gameInfo.target != null)
            {
                foreach (var targetItem in levelInfo.gameInfo.target)
                {
                    mTotalTargetDic.Add(targetItem.targetName, targetItem.targetNum);
                    mCollectTargetDic.Add(targetItem.targetName, 0);
                    // A total of -1 marks a dynamic target. For pectin, it is replaced right away
                    // by the pectin count currently on the grid. Every such name is recorded so
                    // that UpdateTotalTarget can change it later.
                    if (targetItem.targetNum == -1)
                    {
                        if (targetItem.targetName.Equals(CommonDefine.Target_Pectin))
                        {
                            mTotalTargetDic[targetItem.targetName] = GridManager.Instance.GetCurrentPectinNum();
                        }
                        mDynamicCollectList.Add(targetItem.targetName);
                    }
                }
            }
            m_GameUI.m_TargetUI.ShowTarget(mTotalTargetDic);
        }

        //设置新手引导
        IEnumerator SetTutorial()
        {
            // Waits briefly before enabling TeachCanvas under UICamera, then raises OnLevelLoaded
            // for the tutorial listeners.
            yield return new WaitForSeconds(0.1f);
            GameObject rootScreen = GameObject.Find("UICamera");

            GameObject obj = rootScreen.transform.Find("TeachCanvas").gameObject;
            obj.SetActive(true);
            OnLevelLoaded();
        }

        public int GetTempNumber()
        {
            return mTempNumber;
        }

        public int GetCombine()
        {
            return mTempNumber;
        }

        //目标采集更新
        public void UpdateTarget(string targetName, Chess chess = null, Grid grid = null)
        {
            // Collection counts only while the level is being played or has just run out of moves
            // or time. After GameComplete, further collections are ignored.
            if(mGameState == GameState.InGame || mGameState == GameState.OutOfMoves || mGameState == GameState.OutOfTime)
            {
            	// Names that are empty or not targets of this level are ignored.
            	if(!String.IsNullOrEmpty(targetName) && mCollectTargetDic.ContainsKey(targetName))
            	{
                    // This call only updates the count. The on-screen remaining number changes
                    // through UpdateTargetUi.
                    mCollectTargetDic[targetName]++;
                    Debug.Log("UpdateTarget 1----mCollectTargetDic=" + mCollectTargetDic[targetName] + "----targetName=" + targetName);
                    // 在这里打boss
                    if (CollectTargetFinished(chess, grid, targetName))
                    {
                        GameComplete();
                    }
            	}
            }
        }

        public void UpdateTargetUi(string targetName)
        {

            if (!String.IsNullOrEmpty(targetName) && mCollectTargetDic.ContainsKey(targetName))
            {
                // Passes the collected count and the required total so that the target bar can
                // show what remains.
                m_GameUI.m_TargetUI.UpdateTargetRemainNum(targetName, mCollectTargetDic[targetName], mTotalTargetDic[targetName]);
            }
        }

        //检测所有目标是否采集完毕
        bool CollectTargetFinished(Chess chess, Grid grid, string targetName)
        {
            // In a boss level, every collected target damages one shared health pool. Health is
            // bossInfo.targetNum minus the sum of all collected counts.
            var bossInfo = levelInfo.gameInfo.bossInfo;
            if (bossInfo != null)
            {
                // 增加打击Boss效果----需要的是Boss现在的血量
                int total = 0;
                foreach (var item in mCollectTargetDic)
                {
                    total += item.Value;
                }
                // For example, with targetNum 50 and 20 collected, the bar is set to (50 - 20) /
                // 50 = 0.6.
                GridManager.Instance.bossUI.UpdateBloodProgress((float)(bossInfo.targetNum - total) / (float)bossInfo.targetNum);

                // The hit effect flies from the collected piece or, failing that, from the grid
                // cell. The cell's obstacle kind is chosen from the target name, and ice uses the
                // cell's own grid type.
                if (chess != null)
                {
                    m_SpecialAnim.CreateBossGetBeaten(chess.transform.position, GridManager.Instance.bossUI.gameObject, chess, delegate(Vector3 Opos) { });
                }
                else if (grid != null)
                {
                    if (string.Equals(targetName, CommonDefine.Target_Cream))
                        m_SpecialAnim.CreateBossGetBeaten(grid.transform.position, GridManager.Instance.bossUI.gameObject, GridObstacleType.Cream, delegate(Vector3 Opos) { });
                    else if (string.Equals(targetName, CommonDefine.Target_Pectin))
                        m_SpecialAnim.CreateBossGetBeaten(grid.transform.position, GridManager.Instance.bossUI.gameObject, GridObstacleType.Pectin, delegate(Vector3 Opos) { });
                    else if (string.Equals(targetName, CommonDefine.Target_Fence))
                        m_SpecialAnim.CreateBossGetBeaten(grid.transform.position, GridManager.Instance.bossUI.gameObject, GridObstacleType.Fence, delegate(Vector3 Opos) { }, 0.5f);
                    else if (string.Equals(targetName, CommonDefine.Target_TransparentPaper))
                        m_SpecialAnim.CreateBossGetBeaten(grid.transform.position, GridManager.Instance.bossUI.gameObject, GridObstacleType.TransparentPaper, delegate(Vector3 Opos) { });
                    else if (string.Equals(targetName, CommonDefine.Target_Ice))
                        m_SpecialAnim.CreateBossGetBeaten(grid.transform.position, GridManager.Instance.bossUI.gameObject, grid.gridType, delegate(Vector3 Opos) { });
                    else if (string.Equals(targetName, CommonDefine.Target_FireFly))
                    {
                        m_SpecialAnim.CreateBossGetBeaten(grid.transform.position, GridManager.Instance.bossUI.gameObject, GridObstacleType.FireFly, delegate(Vector3 Opos) {  }, 0);
                    }


                }

                // 现在只判断到小于等于
                if (total >= bossInfo.targetNum)
                    return true;
                return false;
            }
            else
            {
                // In a normal level, every target's collected count must reach its total. A single
                // shortfall returns false.
                foreach (KeyValuePair<string, int> item in mTotalTargetDic)
                {
                    if (item.Value > mCollectTargetDic[item.Key])
                    {
                        return false;
                    }
                }
                return true;
            }

        }
        //更新总目标量（奶油等动态生成目标）
        public void UpdateTotalTarget(string targetName, int totalNum)
        {
            // Only dynamic targets may be reset. Their collected count goes back to 0, so the new
            // total counts from scratch.
            if (mDynamicCollectList.Contains(targetName))
            {
                mTotalTargetDic[targetName] = totalNum;
                mCollectTargetDic[targetName] = 0;
                m_GameUI.m_TargetUI.UpdateTargetRemainNum(targetName, mCollectTargetDic[targetName], mTotalTargetDic[targetName]);
            }
        }

        /// <summary>
        /// Reports whether a target is already met, or could be met by the matching pieces still on
        /// the board. Names that are not targets return false.
        /// </summary>
        public bool CheckTargetCanCollectionFinished(string targetName)
        {
            int target = 0, collected = 0;
            if (mTotalTargetDic.ContainsKey(targetName))
            {
                target = mTotalTargetDic[targetName];
                collected = mCollectTargetDic[targetName];
                // Returns true immediately if the target is already met.
                if (collected >= target)
                {
                    return true;
                }

                // Only Duck, Football and Gingerbread have a matching piece type. Any other target
                // counts pieces of type Invalid.
                ChessType chessType = ChessType.Invalid;
                if (targetName.Equals(CommonDefine.Target_Duck))
                {
                    chessType = ChessType.Duck;
                }
                else if (targetName.Equals(CommonDefine.Target_Football))
                {
                    chessType = ChessType.Football;
                }
                else if (targetName.Equals(CommonDefine.Target_Gingerbread))
                {
                    chessType = ChessType.Gingerbread;
                }
                collected += ChessManager.Instance.GetChessCountByType(chessType);
                // Gingerbread needs the full total. The other targets need one less than the
                // total. For example, a duck target of 10 with 7 collected and 2 ducks on the
                // board gives 9 >= 9, which is true. For gingerbread it would need 10.
                if (collected >= ((chessType == ChessType.Gingerbread) ? target : (target - 1)))
                {
                    return true;
                }
            }
            Debug.Log("------CheckTargetCanCollectionFinished return false");
            return false;
        }

        //棋盘掉落棋子
        public void DropChess(float delay = 0.7f)
		{
            // Marks the board as busy and flags a new drop. The RegenerateController added in
            // Awake then refills after the delay.
            InProcessing = true;
            haveNewDrop = true;       
            m_RegenerateController.EnableRegenerateController(delay);
        }

        //刷新棋子掉落时间
        public void RefreshDropTime()
        {
        }
		
        //增加当前可用步数
        public void AddMoves()
        {
            // Counts one used move and refreshes the remaining-moves display. It also tells the
            // column drop manager.
            mUseMoves++;
            m_GameUI.UpdateRemainMoves(levelInfo.gameInfo.moves + mPurchaseMoves - mUseMoves);
            hasAddMoves = true;
            ChessColumnDropManager.Instance.AddMoves();
            // Switches to OutOfMoves once used moves reach the allowance. It does this only once.
            if (mUseMoves >= levelInfo.gameInfo.moves + mPurchaseMoves && mGameState != GameState.OutOfMoves)
            {
                SetGameState(GameState.OutOfMoves);
            }
            // On the first move of the level, one life is spent, and one of each selected prop is
            // charged. Charging here means a level quit before any move costs nothing.
            if (!mFirstMove)
            {
                GameInfoManager.CreateInstance().SpendLives(1);
                if (GameData.Instance.selectPropsList != null)
                {
                    for (int i = 0; i < GameData.Instance.selectPropsList.Count; ++i)
                    {
                        PropsInfo info = GameData.Instance.selectPropsList[i];
                        GameInfoManager.CreateInstance().SpendTools(info.propsId.ToString(), 1);
                    }
                }

                mFirstMove = true;
            }
            CommonDefine.hasUsedOneMove = true;
        }

        /// <summary>
        /// Counts a move and updates the display without the out-of-moves check or the first-move
        /// charges. This is used while leftover moves are being spent.
        /// </summary>
        public void UseRemainMoves()
        {
            mUseMoves++;
            m_GameUI.UpdateRemainMoves(levelInfo.gameInfo.moves + mPurchaseMoves - mUseMoves);
        }
        //道具步数
        public void PropsAddMoves(int movesAdd)
        {
            // The remaining-moves label's world x and y, with z set to 0, are where the add-moves
            // effect flies to.
            Vector3 remainBarPosScreenPos = new Vector3(
                m_GameUI.m_RemainMoves.transform.position.x,
                m_GameUI.m_RemainMoves.transform.position.y,
                0);
            // The moves are added only when the effect's callback runs. Until then, the remaining
            // count does not include them. The last argument tells the effect whether this is a
            // 5-move bonus.
            mSpecialAnim.CreateAdd5Step(Vector3.zero, remainBarPosScreenPos, delegate
            {
                mPurchaseMoves += movesAdd;
                m_GameUI.AddMoves(levelInfo.gameInfo.moves + mPurchaseMoves - mUseMoves, 5);
            }, movesAdd == 5);
        }


        //购买步数
        public void PurchaseMoves()
        {
            // Each purchase adds 5 moves and then records whether it was paid by video or gold.
            mPurchaseMoves = mPurchaseMoves + 5;
            m_GameUI.AddMoves(levelInfo.gameInfo.moves + mPurchaseMoves - mUseMoves, 5);

            if (mPurchaseMovesState == GamePurchaseState.Video)
            {
                mHasVideoPurchase = true;
            }
            else if (mPurchaseMovesState == GamePurchaseState.Gold)
            {
                mGoldPurchaseCount++;
            }
            // Assigns the state directly instead of through SetGameState, so no tips are hidden
            // and no Ready actions run.
            mGameState = GameState.InGame;
        }

        //显示游戏目标达成提示UI
        public void ShowGameOverTip(GameOverType gameOverType)
        {
            // Sets up the game-over tip for this level with gold as the purchase type, and appends
            // it to the dialog stack.
            m_LevelGameOverTipUI.SetUIStatus(gameOverType, PurchaseType.Gold, levelInfo);
            DialogUIManager.Instance.ShowDialogUI(m_LevelGameOverTipUI, DialogUIManager.ShowType.Append);
        }
        
        public void UpdateLevelDateWhenCompleteForActs(bool isSuccess)
        {
            Debug.LogWarning("updUpdateLevelDateWhenCompleteForActs ");
            // Notifies any observers subscribed in AddGameStateListener. The isSuccess argument is
            // not passed on.
            subject.Notify();
        }
        
        private void AddGameStateListener()
        {
            // Subscribes a win-streak observer only while that activity is running. Each Ready
            // transition adds another subscription.
            if (QSingleton<WinStreakLevelActivities>.Instance().IsInAct())
            {
                WSLevelUpdate observer = new WSLevelUpdate();
                subject.UpdateDate += observer.UpdateDate;
            }  
        }
        

        //游戏步数和时间结束
        public void OutOfTime()
        {
            // Running out of time after already running out of moves ends the game. Otherwise it
            // enters OutOfTime. Repeated calls in either end state do nothing.
            if (mGameState != GameState.EndGame && mGameState != GameState.OutOfTime)
            {
                if (mGameState == GameState.OutOfMoves)
                {
                    SetGameState(GameState.EndGame);
                }
                else
                {
                    SetGameState(GameState.OutOfTime);
                }
            }
        }

        //购买时间
        public void PurchaseTime()
        {
            // Gives 5 more seconds to every Timer piece within the grid's row and column bounds.
            for (int col = GridManager.Instance.minCol; col <= GridManager.Instance.maxCol; col++)
            {
                for (int row = GridManager.Instance.minRow; row <= GridManager.Instance.maxRow; row++)
                {
                    Chess chess = ChessManager.Instance.gridChess[col, row];
                    if (chess != null && chess.chessType == ChessType.Timer)
                    {
                        chess.AddRemainTime(5);
                    }
                }
            }

            if (mPurchaseMovesState == GamePurchaseState.Video)
            {
                mHasVideoPurchase = true;
            }
            else if (mPurchaseMovesState == GamePurchaseState.Gold)
            {
                mGoldPurchaseCount++;
            }
            mGameState = GameState.InGame;
        }

        //显示过关失败提示
        public void ShowLevelFailedTip()
        {
            // Enters GameFail and shows the failure screen with the current score.
            SetGameState(GameState.GameFail);
            m_LevelFailedUI.Show(levelInfo, ScoreManager.Instance.totlaScore);
        }

        //显示失败UI
        public void ShowEndGameTip(GameOverType gameOverType)
        {
            // Enters EndGame and shows the end-game screen for the given reason.
            SetGameState(GameState.EndGame);
            m_EndGameUI.Show(gameOverType);
        }

        void SetTeachDismiss()
        {
            // On level 1, this closes the tutorial dialog if it is open. Any exception is logged
            // as a warning, so the celebration continues.
            if (levelInfo.levelId == 1)
            {
                try
                {
                    GameObject obj = GameObject.Find("UICamera/TeachCanvas/Tutorial/CanvasDialog");
                    if (obj != null && obj.activeSelf)
                    {
                        obj.GetComponent<TutorialDialog>().SkipMethod();
                        obj.GetComponent<TutorialDialog>().DismissDialog();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("SetTeachDismiss Exception e=" + e.Message);

                }
            }
        }

        //更新分数
        public void UpdateScore(int score)
        {
            m_GameUI.UpdateScore(score);
        }

        //游戏失败
        public void GameFailed(int fromType = -1)
		{
            // The guard stops a second failure from reopening the screen. The suggestion animation
            // is stopped before the failure UI appears.
            if (mGameState != GameState.GameFail)
            {
                SetGameState(GameState.GameFail);
                if (ChessboardChecker.Instance != null)
                {
                    ChessboardChecker.Instance.StopSuggestionAnimation();
                }
                m_LevelFailedUI.Show(levelInfo, ScoreManager.Instance.totlaScore, fromType);
            }
		}

        //游戏完成
        public void GameComplete()
        {
            // Runs only once per level. In a boss level it also triggers the boss defeat through
            // ScoreManager.
            if (mGameState != GameState.GameComplete)
            {
                SetGameState(GameState.GameComplete);

                // 是Boss关则打死Boss
                if (levelInfo.gameInfo.bossInfo != null)
                    ScoreManager.Instance.BeatBoss();
            }
        }

        //果冻派对
        public IEnumerator ShowJuicyParty()
        {
            // Starts the celebration a frame later. It stops hints, closes the level 1 tutorial,
            // plays the effect and sound, waits 2 seconds, and then runs the completion
            // eliminations.
            yield return null;
            if (ChessboardChecker.Instance != null)
            {
                ChessboardChecker.Instance.StopSuggestionAnimation();
            }
            SetTeachDismiss();
            GameEffect.Instance.ShowJuicyParty();
            SoundControl.Instance.PlayJuicyParty();
            yield return new WaitForSeconds(2.0f);
            SetGameState(GameState.GameCompleteElim);
            yield return StartCoroutine(GameCompleteElim());
        }

        public void SetRemainMovesAnimation(bool active)
        {
            m_GameUI.m_RemainMovesAnimate.SetActive(active);
        }

        /// <summary>
        /// Lets CheckShareCanShow set the share type at most once until RemainMovesElim resets it.
        /// </summary>
        private bool isFirst = true;

        public IEnumerator GameCompleteElim()
        {
            yield return null;
            ChessManager.Instance.GameCompleteElim();
        }

        public void CheckShareCanShow()
        {
            // The share type is boss defeat in boss levels. Otherwise it is set from the number of
            // moves remaining.
            if (FBAchievementShareControl._instance != null && !FBAchievementShareControl._instance.IsLevelShowDone() && isFirst)
            {
                isFirst = false;

                if (GameData.Instance.currentLevelInfo.gameInfo.bossInfo != null)
                    FBAchievementShareControl._instance.SetAchievementShareType(FBAchievementShareControl.AchievementShareType.Roar_Defeat);
                else
                    FBAchievementShareControl._instance.SetAchievementShareType(levelInfo.gameInfo.moves + mPurchaseMoves - mUseMoves);
            }
        }

        public IEnumerator RemainMovesElim()
        {
            CheckShareCanShow();
            yield return null;

            // While moves remain, the used count is recorded and the chess manager spends the
            // leftover moves. When none remain, the level moves to GameFinish and the finish
            // screen is queued.
            if (levelInfo.gameInfo.moves + mPurchaseMoves - mUseMoves > 0)
            {
                hasRemainMovesElim = true;
                realUsedMoves = mUseMoves;
                yield return StartCoroutine(ChessManager.Instance.RemainMovesElim(levelInfo.gameInfo.moves + mPurchaseMoves - mUseMoves));
            }
            else
            {
                if (!hasRemainMovesElim)
                {
                    realUsedMoves = mUseMoves;
                    hasRemainMovesElim = false;                    
                }
                isFirst = true;
                SetGameState(GameState.GameFinish);
                TaskManager.Instance.AddFinishTask(GameFinish(), null);
            }
        }

        public IEnumerator GameFinish()
        {
            yield return null;
            // The isShowFinish guard ensures the completed tip, and with it the settlement screen,
            // is shown only once per level.
            if (!isShowFinish)
            {
                m_LevelCompletedTipUI.Show(delegate {
                    // A saved high score for this level marks the run as a replay for analytics.
                    bool hasReplay = GameInfoManager.CreateInstance().GetLevelHighestScore(levelInfo.levelId) > 0;
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_LEVEL_COMPLETED, hasReplay ? GaAnalyticsV4.ACTION_REPLAY : GaAnalyticsV4.ACTION_PLAY, GaAnalyticsV4.LABEL_LEVEL + levelInfo.levelId);
                    m_LevelSettlementUI.Show(levelInfo, ScoreManager.Instance.totlaScore);
                });
                isShowFinish = true;
            }
        }

        //显示退出游戏UI
        public void ShowQuitGame(bool isFromMenue)
        {
            // If a move has been used, a confirmation dialog opens and the quit is flagged so that
            // a replay shows the task tip. With no move used, the quit happens immediately.
            if (useMoves > 0)
            {
                m_QuitGameTipUI.SetUIStatus(useMoves > 0, isFromMenue);
                DialogUIManager.Instance.ShowDialogUI(m_QuitGameTipUI, DialogUIManager.ShowType.Append);
                GameData.Instance.isReplayFromExit = true;
            }
            else
            {
                m_QuitGameTipUI.OnQuitButtonClick();
                GameData.Instance.isReplayFromExit = false;
            }
        }

        /// <summary>
        ///添加Admob广告
        /// </summary>
        public void AddAdmobAd()
        {

			// Requests an interstitial ad for the current level id.
			InterstitialAdController.Instance.RequestInterstitalAd(levelInfo.levelId);
        }


        void OnGUI()
        {
            // Debug-only buttons: leave to the level scene, force a win, and set used moves to the
            // full allowance. There is also a toggle for auto elimination and a button to rebuild
            // and log the drop paths.
            if (ApplicationConfig.debugEnabled)
            {
                GUIStyle btnStyle = new GUIStyle(GUI.skin.button);
                btnStyle.fontSize = 36;
                if (GUI.Button(new Rect(600, 300, 200, 60), "退出", btnStyle))
                {
					GameData.Instance.LoadSence(SenceType.Level);
                }

                if (GUI.Button(new Rect(350, 300, 200, 60), "一键过关", btnStyle))
                {                             
                    // A forced win leaves one move unused and then runs the normal completion and
                    // celebration.
                    mUseMoves = levelInfo.gameInfo.moves - 1;
                    GameComplete();
                    TaskManager.Instance.AddTask(GameController.Instance.ShowJuicyParty(), true);
                }           

                if (GUI.Button(new Rect(50, 300, 200, 60), "一键失败", btnStyle))
                {
                    mUseMoves = levelInfo.gameInfo.moves;
				}
                ChessboardChecker.autoOpen = GUI.Toggle(new Rect(600, 400, 400, 60), ChessboardChecker.autoOpen, "Auto Elim：" + ChessboardChecker.autoOpen.ToString(), btnStyle);
               
                if (GUI.Button(new Rect(850, 300, 200, 60), "生成路径", btnStyle))
                {
                    GridManager.Instance.RefreshGridDropPath();
                    GridManager.Instance.LogGridDropPath();

                }

            }

        }

        #region 不在Start初始化里面初始化的东西

        /// <summary>
        /// Sorts props by ascending propsId. Equal ids compare as 0.
        /// </summary>
        Comparison<PropsInfo> comparison = new Comparison<PropsInfo>(
           delegate (PropsInfo x, PropsInfo y)
           {
               if (x.propsId < y.propsId) return -1;
               else if (x.propsId == y.propsId) return 0;
               else return 1;
           });

        #endregion
    }
}
