/*
 * Runs the level-complete dialog. Show turns the score into 0 to 3 stars, saves the result, grants
 * a life and registers the dialog with DialogUIManager. Start wires the buttons once and fills in
 * the content, with the star animation delayed. Replay, next and close each play the hide
 * animation and an interstitial before changing scene. Close may instead show a promotional tip
 * from the interstitial's second callback. ShowGiveCoinsDialog chains a one-time coin gift into
 * ShowRateDialog, and RateClose then replays or goes to the map depending on IsReplay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using I2.Loc;
using ZalvoRo;

namespace ZalvoRo
{
	public class LevelSettlementUI : BaseTipUI {

		public Text m_LevelText;
		/// <summary>
		/// Its Term is used as a format template that receives the level id.
		/// </summary>
		Localize levelLoc;

		public ScoreStarUI m_ScoreStarUI;
		
		public Text m_ScoreText;
		
		public Button m_ReplayButton;
		
		public Button m_NextButtom;
		
		public Button m_Closebutton;
		
		public GameObject m_Npc;

		public GameObject m_3StarNpc;
		public GameObject m_newBestImage;

		LevelInfo mLevelInfo;
		LevelStarInfo mLevelStarInfo;
		
		int mScore;
		/// <summary>
		/// Ensures the button listeners are added only once. Show also reads it to refresh content
		/// on a dialog that has already started.
		/// </summary>
		bool mStarted;
		int mStar;

		HaveFunDialogUI mRateDialogUI;
		JewelBoxOpenedDialogUI mGetCoinsUI;

		public GameObject tipCanvasAnimObject;

		/// <summary>
		/// Set true by the replay path and false when next leads to the map. RateClose reads it to
		/// choose where to go.
		/// </summary>
		bool IsReplay;

        public GameObject SweetHugTip;
		
		void Awake()
		{
            levelLoc = m_LevelText.GetComponent<Localize>();
		}

        void Start()
        {
            // Play time is counted only until the share control reports the level showing is done.
            if (!(FBAchievementShareControl._instance.IsLevelShowDone()))
            {
                FBAchievementShareControl._instance.AddPlayLevelTime(true);
            }
			if (!mStarted)
			{
				m_ReplayButton.onClick.AddListener(OnReplayButtonClick);
				
				m_NextButtom.onClick.AddListener(OnNextButtonClick);
				
				m_Closebutton.onClick.AddListener(OnCloseButtonClick);

                StartCoroutine(DelayUpdateContent());

				mStarted = true;
			}
			OnBackClick = OnCloseButtonClick;
        }

        /// <summary>
        /// Fills the texts immediately, then after half a second passes the computed stars to
        /// SetStar.
        /// </summary>
        IEnumerator DelayUpdateContent()
        {
            UpdateContent();
            yield return new WaitForSeconds(0.5f);
            m_ScoreStarUI.SetStar(mStar, true);
        }
		
		void UpdateContent()
		{
            levelLoc = m_LevelText.GetComponent<Localize>();
            // The localized string must contain a {0} placeholder for the level id.
            m_LevelText.text = string.Format(ScriptLocalization.Get(levelLoc.Term), mLevelInfo.levelId) as string;

			if (mStar == 3)
			{
				m_3StarNpc.SetActive(true);
				m_Npc.SetActive(false);
			}
			else
			{
				m_3StarNpc.SetActive(false);
				m_Npc.SetActive(true);
			}


			m_ScoreText.text = string.Format("{0}", mScore);
			// The new-best badge appears only when the score is strictly greater than
			// mLevelInfo.score. An equal score hides it.
			int levelScore = mLevelInfo.score;
			if (mScore > levelScore)
			{
				m_newBestImage.SetActive (true);
			}
			else
			{
				m_newBestImage.SetActive (false);
			}
		}
		
		void OnReplayButtonClick()
		{
			SoundControl.Instance.PlayButtonClick();
			StartCoroutine(OnReplayButtonClickWithInterval());
		}
		
		/// <summary>
		/// Waits half a second, then plays the hide animation and waits for it. The interstitial's
		/// completion then reloads the same level and dismisses the dialog.
		/// </summary>
		IEnumerator OnReplayButtonClickWithInterval()
		{
			yield return new WaitForSeconds(0.5f);
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            IsReplay = true;
            InterstitialAdController.Instance.ShowInterstitialAd(()=> {
				RePlayGame();
				DialogUIManager.Instance.DismissUI(this);
			},null);
		}
		
		void OnNextButtonClick()
		{
			SoundControl.Instance.PlayButtonClick();
			StartCoroutine(OnNextButtonClickWithInterval());
		}
		
		IEnumerator OnNextButtonClickWithInterval()
		{
			yield return new WaitForSeconds(0.5f);
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            // Loads the next level directly only when levelId + 1 is within both
            // highestPassedLevel + 1 and headIconMoveLevel. For example, finishing level 10 with
            // highestPassedLevel 10 and headIconMoveLevel 11 loads level 11. Otherwise the map
            // loads with the from-next flag set.
            InterstitialAdController.Instance.ShowInterstitialAd(()=> {
				DialogUIManager.Instance.DismissUI (this);
                //从一个新的高关卡进入Map非自动临近弹窗的方式
                if (mLevelInfo.levelId + 1 <= GameInfoManager.CreateInstance().highestPassedLevel + 1
                    && mLevelInfo.levelId + 1 <= GameInfoManager.CreateInstance().headIconMoveLevel)
                {
                    //直接进入该关卡
                    GameData.Instance.currentLevelInfo = LevelConfig.Instance.GetLevelInfo(mLevelInfo.levelId + 1);
					GameData.Instance.isNextBtn = true;
                    GameData.Instance.LoadSence(SenceType.Game);
                }
                else
                {
                    //进入Map
					GameMapData.SetIsFromNextButtonClick(true);
                    IsReplay = false;
					GameData.Instance.LoadSence(SenceType.LevelMap);
                }
			},null);
		}
		
		/// <summary>
		/// Reloads the game scene for this same level with the replay flag set on GameData.
		/// </summary>
		void RePlayGame()
		{
			GameData.Instance.currentLevelInfo = mLevelInfo;
			GameData.Instance.isReplay = true;
			GameData.Instance.LoadSence (SenceType.Game);
		}
		
		void ShowGiveCoinsDialog()
		{
			// The gift counts as given only when the stored value is exactly "2". Any other value,
			// including empty, means it has not been given yet.
			bool isGetCoins = ArchiveManager.GetString ("Lv5SendCoins").Equals ("2");

            if (!isGetCoins)
			{
				// Re-appends this dialog, adds 50 coins and marks the gift as given before opening
				// the jewel-box dialog. Both of that dialog's buttons lead to ShowRateDialog.
				DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
				GameInfoManager.CreateInstance ().AddCoins (50);
                ArchiveManager.SetString ("Lv5SendCoins", "2");
                mGetCoinsUI = CommonTipUI.Instance.GetJewelBoxOpenedDialog ();
				mGetCoinsUI.name = "GetCoinUI";
				mGetCoinsUI.Show (mLevelInfo);
				mGetCoinsUI.SetGetButtonClickHandle (ShowRateDialog);
				mGetCoinsUI.SetCloseButtonClickHandle (ShowRateDialog);
                return;
			}
			GameData.Instance.LoadSence (SenceType.LevelMap);
		}
		
		void ShowRateDialog()
		{
			if(mGetCoinsUI != null)
			{
				mGetCoinsUI.DismissDialog();
			}
			// While rating has never been clicked, this method returns without loading a scene,
			// whether or not the prompt appears. The prompt needs needRateGuide on the level. The
			// map loads here only when rating was clicked before.
			bool isRateClicked = ArchiveManager.GetString(CommonDefine.LevelRateButtonClicked).Equals("Y");
			if (!isRateClicked)
			{
				bool needRate = LevelConfig.Instance.GetLevelInfo(mLevelInfo.levelId).needRateGuide;
				if (needRate)
				{
					mRateDialogUI = CommonTipUI.Instance.GetRateDialog();
					mRateDialogUI.name = "RateUI";
					mRateDialogUI.GetComponent<RateManager>().ShowHaveFunDialogUI(true);
					mRateDialogUI.GetComponent<RateManager>().CallBackClosehandle(RateClose);
				}
				return;
			}
			GameData.Instance.LoadSence (SenceType.LevelMap);
		}
		
		void RateClose()
		{
            Debug.Log("RateClose isReplay=" + IsReplay);
            if (IsReplay)
                RePlayGame();
            else
				GameData.Instance.LoadSence(SenceType.LevelMap);
		}

		void OnCloseButtonClick()
		{
			SoundControl.Instance.PlayButtonClick();
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            StartCoroutine(DelayOnCloseButtonClick());
        }
		
        IEnumerator DelayOnCloseButtonClick()
        {
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            // If the interstitial completes, the dialog closes straight away. The second callback
            // decides between showing SweetHugTip and closing normally.
            InterstitialAdController.Instance.ShowInterstitialAd(() =>
            {
                DoOnClose();
            }, () =>{
                int times = 0;
                string timesStr = ArchiveManager.GetString(GameInfoDefine.SweetHugShowTimes);
                int canShowSweetHug = PlayerPrefs.GetInt("CanShowSweetHugTip", 0);
                Debug.Log("当前次数为：" + timesStr);
                // An empty stored count counts as 0. Any other text goes through int.Parse, which
                // throws if it is not numeric.
                times = timesStr.Equals(string.Empty) ? 0 : int.Parse(timesStr);
                bool isCanShow = false;
                if (canShowSweetHug == 0)
                    isCanShow = true;
                bool isSweetHugInstalled = false;
                // The install check is skipped in the editor, where the package counts as not
                // installed.
                if (!Application.isEditor)
                    isSweetHugInstalled = AndroidMethodUtil.IsPkgInstalled("com.qualabex.sweethug");
                if (times < 0 && !isSweetHugInstalled && isCanShow)
                {
                    // Storing 1 makes canShowSweetHug non-zero, so later closes skip the tip. The
                    // stored counter is also incremented and saved.
                    PlayerPrefs.SetInt("CanShowSweetHugTip", 1);
                    SweetHugTip.SetActive(true);
                    GameMapData.SetIsFromNextButtonClick(false);
                    // The dialog is re-appended only while the Game scene is active.
                    if(string.Equals(SceneManager.GetActiveScene().name, "Game"))
                        DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_SWEETHUG_AD_SHOW, GaAnalyticsV4.ACTION_SWEETHUG_AD_STOP_PLAYING, string.Empty);
                    SweetHugUI.iconClick = false;
                    times++;
                    Debug.Log("保存次数" + times);
                    ArchiveManager.SetString(GameInfoDefine.SweetHugShowTimes, times.ToString());
                }else
                {
                    DoOnClose();
                }
            });
        }

        /// <summary>
        /// Sets the map flags before loading the map. The dialog is dismissed only when closing
        /// from the Game scene.
        /// </summary>
        void DoOnClose()
        {
            GameMapData.SetIsFromNextButtonClick(false);
            GameMapData.SetisLevelSettlementUICLose(true);
            if (string.Equals(SceneManager.GetActiveScene().name, "Game"))
                DialogUIManager.Instance.DismissUI(this);
            GameData.Instance.LoadSence(SenceType.LevelMap);
        }


		
		/// <summary>
		/// Stars come from comparing the score with each threshold in turn. For example, thresholds
		/// 100, 200 and 300 with a score of 250 give 2 stars. Missing star info leaves 0.
		/// </summary>
		public void Show(LevelInfo levelInfo, int score)
		{
			// Captured before the result is saved, so the later comparison detects whether
			// highestPassedLevel rose during this call.
			int oldHightLevel = GameInfoManager.CreateInstance().highestPassedLevel;

			mLevelInfo = levelInfo;
			mLevelStarInfo = LevelStarConfig.Instance.GetLevelStarInfo(mLevelInfo.levelId);
			mScore = score;
			mStar = 0;
			if (mLevelStarInfo != null)
			{
				if (mScore >= mLevelStarInfo.star1)
				{
					mStar = 1;
				}
				if (mScore >= mLevelStarInfo.star2)
				{
					mStar = 2;
				}
				if (mScore >= mLevelStarInfo.star3)
				{
					mStar = 3;
				}
			}

			levelInfo.SaveResult(mScore, mStar, true, false);
            EventItemUtil.GetInstance().SaveEventItemToLocal("12", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, levelInfo.levelId);            
            GameInfoManager.CreateInstance().AddLives(1, true);

            Debug.LogWarning("GameInfoManager.CreateInstance().highestPassedLevel > oldHightLevel="+ GameInfoManager.CreateInstance().highestPassedLevel +"------oldHightLevel="+ oldHightLevel);
			if (GameController.Instance != null && GameInfoManager.CreateInstance().highestPassedLevel > oldHightLevel)
				GameController.Instance.UpdateLevelDateWhenCompleteForActs (true);
            DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);

            // On the first showing, Start's coroutine fills the content. On later showings
            // mStarted is already true, so the content is refreshed here.
            if (mStarted)
				UpdateContent();
			
			GameInfoManager.CreateInstance().SetCurrentLevel(levelInfo.levelId, true);
		}
		
	}
}
