/*
 * Runs the dialog shown when a level ends by running out of moves or time, and offers three ways
 * to continue: spend coins, buy coins in the store, or watch a reward video. SetUIStatus must run
 * before Show, because Show reads mInfo.levelId and mGameOverType. Start also reads mInfo through
 * CheckGameIsInWinStreak to decide whether to show the win-streak reward strip. Each continue path
 * calls GameController.PurchaseMoves or PurchaseTime, picked by the stored GameOverType. Closing
 * plays the hide animation, then an interstitial ad, and only after the ad does it dismiss the
 * dialog and report the failure through GameController.GameFailed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using I2.Loc;

namespace ZalvoRo
{
	public class LevelGameOverTipUI : BaseTipUI
	{

		public Text m_Title;
		public Text m_Remark;
		public Text m_coins;
		/// <summary>
		/// Localize components on the title and remark texts. The code changes the visible wording
		/// by assigning their Term rather than writing Text.text directly.
		/// </summary>
		Localize titleLoc;

		Localize remarkLoc;
		public Button goOnByCoin;
		public Button m_CloseButton;
		public Image m_NPC;
		public Image m_DialogBg;

		
		public GameObject tipCanvasAnimObject;

		public GameObject failPromotionUI;

		public Sprite add3MovePic;

		public Sprite add5MovePic;

		public Button SeeVideoButton;

		GameOverType mGameOverType;
		PurchaseType mPurchaseType;
		LevelInfo mInfo;

		/// <summary>
		/// Callback handed to the purchase store dialog. Start binds it to PurchaseOverTryAgain so
		/// the coin balance is checked again when the store reports back.
		/// </summary>
		BoolDelegate add5moveTryAgain;

		/// <summary>
		/// Set by ShowFailPromotionProduct. In this class it only decides whether closing the
		/// dialog logs an extra event.
		/// </summary>
		bool mIsShowFailPromotion = false;

		void Awake()
		{
			
			// Fetched in Awake so that CheckGameIsInWinStreak, which runs from Start, can already
			// set remarkLoc.Term.
			titleLoc = m_Title.GetComponent<Localize>();
			remarkLoc = m_Remark.GetComponent<Localize>();
		}

		void Start()
		{
			add5moveTryAgain += new BoolDelegate (PurchaseOverTryAgain);
			goOnByCoin.onClick.AddListener(OnPlayOnButtonClick);
			m_CloseButton.onClick.AddListener(OnCloseButtonClick);
			SeeVideoButton.onClick.AddListener(OnClickWatchVideo);
			OnBackClick = OnCloseButtonClick;
			// Runs once per component lifetime. If mInfo has not been set yet, the frontier test
			// fails and the layout without the win-streak strip is used.
			CheckGameIsInWinStreak();
		}

		void OnDisable()
		{
			base.OnDisable();
			// Resets the promotion panel every time this dialog is disabled, so a later showing
			// starts from its initial state.
			failPromotionUI.GetComponent<FailPromotionUI>().InitUI();
		}

		/// <summary>
		/// Stores the context that Show, CheckGameIsInWinStreak and the continue paths read.
		/// Nothing is refreshed here, so call this before Show.
		/// </summary>
		public void SetUIStatus(GameOverType gameOverType, PurchaseType purchaseType, LevelInfo info)
		{
			mGameOverType = gameOverType;
			mPurchaseType = purchaseType;
			mInfo = info;
		}

		public override void Show()
		{
			base.Show();
			SoundControl.Instance.PlayOutOfMoves();
            refreshCoinsNum();
            //set Tip pic and remark
            titleLoc = m_Title.GetComponent<Localize>();
            remarkLoc = m_Remark.GetComponent<Localize>();
			
			// Any type other than OutOfMoves takes the out-of-time texts and event code.
			if (mGameOverType == GameOverType.OutOfMoves)
			{
                EventItemUtil.GetInstance().SaveEventItemToLocal("14", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, mInfo.levelId);
                titleLoc.Term = "Out of moves";
                remarkLoc.Term = "Add 5 moves to continue";
			}else
            {
                EventItemUtil.GetInstance().SaveEventItemToLocal("15", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, mInfo.levelId);
                titleLoc.Term = "Out of time";
                remarkLoc.Term = "Restart the time bomb to continue";
			}
			if (mPurchaseType != PurchaseType.None) {
				GaAnalyticsV4.SendGAData (GaAnalyticsV4.CATEGORY_FREEPALY, GaAnalyticsV4.ACTION_FREE_PLAYSHOW, GaAnalyticsV4.LABEL_LEVEL + mInfo.levelId);
			}

            // The label compares the balance with COIN_ADD5_NEED, the same test
            // OnPlayOnButtonClick uses to choose between spending coins and opening the store.
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_LEVEL_FAILED, GaAnalyticsV4.ACTION_SHOW_LEVELFAILED, (GameInfoManager.CreateInstance().coinAmount < GameInfoDefine.COIN_ADD5_NEED) ? GaAnalyticsV4.LABEL_COINLOW : GaAnalyticsV4.LABEL_COINENOUGH);
            // The win-streak level is sent as the label only while a streak is active; otherwise
            // the label is null.
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_OUT_OF_MOVES, GameInfoManager.CreateInstance().WhatActivity + GaAnalyticsV4.ACTION_OUTOFMOVES_SHOW, GameInfoManager.CreateInstance().WinStreakActive ? GameInfoManager.CreateInstance().WinStreakLevel.ToString() : null);
    
            NeedShowVideo();
		}

        void CheckGameIsInWinStreak()
        {
            bool isInAct = QSingleton<WinStreakLevelActivities>.Instance().IsInAct();
            
            // True only for the level just past the highest one passed. For example, with
            // highestPassedLevel 40 only levelId 41 qualifies.
            bool isWinStreakAlpha = mInfo != null && mInfo.levelId == GameInfoManager.CreateInstance().highestPassedLevel + 1 ? true : false;

            // Needs the activity running, its data present and a positive mWindCount. When all
            // hold, the NPC moves left to make room for the dialog background holding the streak
            // rewards.
            if (isWinStreakAlpha && isInAct && QSingleton<WinStreakLevelActivities>.Instance().LevelActData() != null && QSingleton<WinStreakLevelActivities>.Instance().LevelActData().mWindCount > 0)
            {
                remarkLoc.Term = "WS_GiveUpDesc";
                m_NPC.rectTransform.anchoredPosition = new Vector2(-295f, m_NPC.rectTransform.anchoredPosition.y);
                CommonUtil.SetActiveSafe(m_DialogBg.gameObject, true);
                SetDialogBgProps();
            }else{
                m_NPC.rectTransform.anchoredPosition = new Vector2(0f, m_NPC.rectTransform.anchoredPosition.y);
                CommonUtil.SetActiveSafe(m_DialogBg.gameObject, false);
            }
            
        }

        /// <summary>
        /// Starts by hiding every child and clearing its text, then activates and labels children
        /// according to mWindCount capped at 7. It indexes children 0 to 3, so the background needs
        /// at least four children.
        /// </summary>
        void SetDialogBgProps()
        {
            int count = QSingleton<WinStreakLevelActivities>.Instance().LevelActData().mWindCount;
            System.Collections.Generic.List<Transform> children = m_DialogBg.transform.GetChildCollection();
            Debug.Log("获得子物体一共" + children.Count + "个。");
            foreach (Transform play in children)
            {
                CommonUtil.SetActiveSafe(play.gameObject, false);
                play.GetComponentInChildren<Text>().text = string.Empty;
            }

            // Worked trace for count 7: i 1 to 4 activate children 0 to 3, and child 3 gets
            // add3MovePic. Then i 5 and 6 give remainders 1 and 2, so those children read "x2".
            // Finally i 7 gives remainder 3, so child 3 switches to add5MovePic. Child 0 never
            // receives a multiplier.
            for(int i = 1; i <= (count > 7 ? 7 : count) ; i++)
            {
                if (i < 5)
                {
                    CommonUtil.SetActiveSafe(children[i - 1].gameObject, true);
                    if (i == 4)
                    {
                        children[i - 1].GetComponent<Image>().sprite = add3MovePic;
                    }
                }else if (i >= 5)
                {
                    // For i from 5 to 7 this evaluates to 2. For example, i 5 gives (4 / 4) + 1.
                    int outpur = (i - 1) / 4 + 1;
                    int remainder = i % 4;
                    if (remainder == 3)
                    {
                        children[remainder].GetComponent<Image>().sprite = add5MovePic;
                    }
                    else children[remainder].GetComponentInChildren<Text>().text = "x" + outpur;
                }
                
            }
        }

		/// <summary>
		/// Shows the promotion only when GameInfoManager allows it. It passes refreshCoinsNum so
		/// the coin label updates after a purchase, and PayOverCallBack so this dialog is shown
		/// again.
		/// </summary>
		public void ShowFailPromotionProduct()
		{
			if (GameInfoManager.CreateInstance ().CanShowFailAddFivePromotion) { 
				Debug.Log ("LevelGameOverTipUI: Show FailAddFivePromotion !");
				mIsShowFailPromotion = true;
				//add 5 moves promotion.
				failPromotionUI.GetComponent<FailPromotionUI> ().Show (refreshCoinsNum, PayOverCallBack);
			} else {
				mIsShowFailPromotion = false;
			}
		}

        public void NeedShowVideo()
        {
            // Re-evaluated on every Show, so the video button appears only while GameInfoManager
            // still allows a video for this failure type.
            if (GameInfoManager.CreateInstance().CanShowFailWatchVideo(GameInfoManager.ShowVideoType.FailedFiveStep))
            {
                CommonUtil.SetActiveSafe(SeeVideoButton.gameObject, true);
            }
            else
            {
                CommonUtil.SetActiveSafe(SeeVideoButton.gameObject, false);
            }
        }

		void refreshCoinsNum()
		{
			m_coins.text = GameInfoManager.CreateInstance ().coinAmount.ToString ();
		}

		/// <summary>
		/// Dismisses and then re-appends this dialog through DialogUIManager, showing it again
		/// without running Show's text and analytics setup.
		/// </summary>
		void PayOverCallBack()
		{
			DialogUIManager.Instance.DismissUI(this);
			DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
		}

		void OnPlayOnButtonClick()
		{
			SoundControl.Instance.PlayButtonClick();
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_LEVEL_FAILED, GaAnalyticsV4.ACTION_CLICK_LEVELFAILED, (GameInfoManager.CreateInstance().coinAmount < GameInfoDefine.COIN_ADD5_NEED) ? GaAnalyticsV4.LABEL_COINLOW : GaAnalyticsV4.LABEL_COINENOUGH);          
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_OUT_OF_MOVES, GameInfoManager.CreateInstance().WhatActivity + GaAnalyticsV4.ACTION_OUTOFMOVES_PLAY_CLICK, GameInfoManager.CreateInstance().WinStreakActive ? GameInfoManager.CreateInstance().WinStreakLevel.ToString() : null);
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_OUT_OF_MOVES, GameInfoManager.CreateInstance().WhatActivity + GaAnalyticsV4.ACTION_OUTOFMOVES_PLAY_CLICK, (GameInfoManager.CreateInstance().coinAmount < GameInfoDefine.COIN_ADD5_NEED) ? GaAnalyticsV4.LABEL_COINLOW : GaAnalyticsV4.LABEL_COINENOUGH);
            // With too few coins, the store opens only when the network is reachable and
            // ProductInfoCenter exists and allows the store. The product is Level_Buy5 for moves
            // and Level_Buy10 for time. Otherwise a no-connection tip appears and this dialog
            // stays open.
            if (GameInfoManager.CreateInstance ().coinAmount < GameInfoDefine.COIN_ADD5_NEED) {
				Debug.Log ("金币数小于5");                
                if(!CommonUtil.NotReachableNetWork() && ProductInfoCenter._instance != null && ProductInfoCenter._instance.isCanShowStoreUI())
                {
                    CommonTipUI.Instance.ShowPurchaseStoreDialog((mGameOverType == GameOverType.OutOfMoves) ? FruitGoStore.PurchaseProductType.Level_Buy5 : FruitGoStore.PurchaseProductType.Level_Buy10, add5moveTryAgain);
                    DialogUIManager.Instance.DismissUI(this);
                }
				else
                {
                    Debug.Log("弹出无网络弹窗");
                    CommonTipUI.Instance.ShowNoConnectionTip(null, -2);
                }
            }else
            {
                // With enough coins, the continue is applied at once. Passing true makes the hide
                // coroutine dismiss without an interstitial.
                SpendCoinsToAddFive();
                StartCoroutine(HideLevelGameOverTip(true));
            }   
		}

        /// <summary>
        /// isSuccess is not read; only the current balance decides. If coins are still short,
        /// base.Show redisplays the dialog without refreshing texts or the coin label.
        /// </summary>
        void PurchaseOverTryAgain(bool isSuccess)
        {
            if (GameInfoManager.CreateInstance().coinAmount >= GameInfoDefine.COIN_ADD5_NEED)
            {
                SpendCoinsToAddFive();
            }else
            {
                base.Show();
            }
        }

        void SpendCoinsToAddFive()
        {
            if (mGameOverType == GameOverType.OutOfMoves)
            {
                Debug.Log("GameOverType.OutOfMoves , PurchaseMoves");
                GameController.Instance.PurchaseMoves();
                
            }else if (mGameOverType == GameOverType.OutOftime)
            {
                Debug.Log("GameOverType.OutOftime , PurchaseTime");
                GameController.Instance.PurchaseTime();
            }
            // Coins are deducted after the continue is applied, whichever game-over type was
            // stored.
            GameInfoManager.CreateInstance().SpendCoins(25);
        }
        void OnCloseButtonClick()
        {
			if (mIsShowFailPromotion == true) {
                // The event is logged only when the fail promotion was shown during this dialog.
                EventItemUtil.GetInstance().SaveEventItemToLocal("21", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, -1);
			}

			SoundControl.Instance.PlayButtonClick();
            StartCoroutine(HideLevelGameOverTip(false));
        }

        /// <summary>
        /// Waits for the hide animation to finish before acting. A coin continue just dismisses;
        /// otherwise an interstitial plays, and its completion callback both dismisses and reports
        /// the failure. The second callback passed is null.
        /// </summary>
        IEnumerator HideLevelGameOverTip(bool isBuybyCoins)
        {
            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            if (isBuybyCoins)
                DialogUIManager.Instance.DismissUI(this);
            else
            {
                InterstitialAdController.Instance.ShowInterstitialAd(()=> {
                    DialogUIManager.Instance.DismissUI(this);
                    GameController.Instance.GameFailed(1);
                },null);
            }
        }


        void OnClickWatchVideo()
        {
            SoundControl.Instance.PlayButtonClick();
            // Handlers are added on each click and removed in both VideoReward and
            // VideoRewardFailed. Subscriptions therefore do not pile up, provided one of the two
            // fires.
            AdManager.rewardVideoFinishedHandler += VideoReward;
            AdManager.rewardVideoFailedHandler += VideoRewardFailed;

            // This callback only sends analytics. The reward itself arrives through the static
            // handlers subscribed above.
            QMonoSingleton<AdManager>.Instance().ShowVideo((tag) =>
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_OUT_OF_MOVES, GaAnalyticsV4.ACTION_OUTOFMOVES_SEEVIDEO, null);
            });
        }

        /// <summary>
        /// Grants the same continue as the coin path but spends no coins, then dismisses the
        /// dialog.
        /// </summary>
        void VideoReward(string tag)
        {
            Debug.Log("LevelGameOverTipUI: 5stepFailWatchVideo VideoRewardSuccess.");
            AdManager.rewardVideoFinishedHandler -= VideoReward;
            AdManager.rewardVideoFailedHandler -= VideoRewardFailed;

            if (mGameOverType == GameOverType.OutOfMoves)
            {
                Debug.Log("GameOverType.OutOfMoves , PurchaseMoves");
                GameController.Instance.PurchaseMoves();

            }
            else if (mGameOverType == GameOverType.OutOftime)
            {
                Debug.Log("GameOverType.OutOftime , PurchaseTime");
                GameController.Instance.PurchaseTime();
            }

            DialogUIManager.Instance.DismissUI(this);
        }

        void VideoRewardFailed(string tag)
        {
            Debug.Log("LevelGameOverTipUI: 5stepFailWatchVideo VideoRewardFailed.");
            AdManager.rewardVideoFinishedHandler -= VideoReward;
            AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
        }
	}
}
