/*
 * Configures and drives the quit confirmation dialog, whose layout and button actions depend on
 * the active scene. Show calls CheckGameIsInWhatScene, which clears the replay and quit listeners
 * and rewires them each time the dialog appears. In a level, replay reloads the Game scene and
 * quit returns to the map; both send level-failed analytics first. On the map, the second button
 * closes the dialog and the other leads to quitting the app. SetUIStatus sets
 * GameController.InProcessing to true, and the close path sets it back to false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZalvoRo
{
	/// <summary>
	/// Uses the Show, Dismiss and OnBackClick hooks from BaseTipUI, so the dialog can be shown
	/// again and the back key closes it like the close button.
	/// </summary>
	public class QuitGameTipUI : BaseTipUI
	{
		#region Fields
		public RectTransform m_Background;
		public Button m_ReplayButton;
		public Button m_QuitButton;
		public Button m_CloseButton;
		public Image m_QuitBtnHeartBreak;
		public Text m_QuitBtnText;
		public Image m_NPC;
		public Image m_DialogBg;
		public Transform m_DialogProps;
		public Transform m_DialogText;
		public GameObject m_MenuControl;
		public GameObject tipCanvasAnimObject;
		public Text m_Remark;
		public Sprite add3MovePic, add5MovePic;
		/// <summary>
		/// Set by SetUIStatus and read by OnQuitButtonClick to choose the event code "11" (opened
		/// from the menu) or "10".
		/// </summary>
		private bool m_QuitFromMenuItem = false;
		/// <summary>
		/// Read again on every showing, so a win-streak activity that ended since the last showing
		/// is not used.
		/// </summary>
		private bool isWinStreaking;
		#endregion

		/// <summary>
		/// The close button and the back key share OnCloseButtonClick, so both play the same hide
		/// animation and dismissal.
		/// </summary>
		void Start ()
		{
			m_CloseButton.onClick.AddListener (OnCloseButtonClick);
			//新增加的返回键监听
			OnBackClick = new BackEventListener (OnCloseButtonClick);
		}

		public override void Dismiss ()
		{
			base.Dismiss ();
			// Hides the banner requested when the dialog was shown in the Game or LevelMap scene.
			BannerAdController.Instance ().HideBannerAd (AdManager.GetBannerID ());
		}

		#region Functions

		public override void Show ()
		{
			base.Show ();
			// Show re-runs the scene check every time, because the dialog's layout and listeners
			// depend on where it is opened.
			CheckGameIsInWhatScene ();
		}


		/// <summary>
		/// 检测游戏目前处于什么场景
		/// </summary>
		public void CheckGameIsInWhatScene ()
		{
			isWinStreaking = WinStreakLevelActivities.Instance ().IsInAct ();
			string sceneName = SceneManager.GetActiveScene ().name;
			// The dialog is kept and shown again: the last showing's listeners go first.
			m_ReplayButton.onClick.RemoveAllListeners ();
			m_QuitButton.onClick.RemoveAllListeners ();
			// Each case sets the background height, which child panels are visible and which
			// handlers both buttons call.
			switch (sceneName) {
			case "Game"://表示是关卡中退出
				BannerAdController.Instance ().RequestBannerAd (AdManager.GetBannerID (), OnBannerAdLoaded, OnBannerADOPened, OnBannerADLeftApp);
				m_Background.sizeDelta = new Vector2 (m_Background.sizeDelta.x, 1200);
				CommonUtil.SetActiveSafe (m_Remark.gameObject, true);
				CommonUtil.SetActiveSafe (m_DialogText.gameObject, false);
				//判空，处理作死行为
				bool isPassedMax = GameController.Instance != null && GameController.Instance.levelInfo.levelId == GameInfoManager.CreateInstance ().highestPassedLevel + 1;
				// The win-streak panel appears only on that next level, while the activity is
				// running and its win count is above zero.
				if (isPassedMax && isWinStreaking && WinStreakLevelActivities.Instance ().LevelActData () != null && WinStreakLevelActivities.Instance ().LevelActData ().mWindCount > 0) {
					m_Remark.GetComponent<I2.Loc.Localize> ().Term = "WS_FailedDesc";
					m_NPC.rectTransform.anchoredPosition = new Vector2 (-290, 190);
					CommonUtil.SetActiveSafe (m_DialogBg.gameObject, true);
					CommonUtil.SetActiveSafe (m_DialogProps.gameObject, true);
					CommonUtil.SetActiveSafe (m_DialogText.gameObject, false);
					// Fills the reward icons from the current win count; this needs LevelActData
					// to be non-null, which the condition above checks.
					SetDialogBgProps ();
				} else {
					m_NPC.rectTransform.anchoredPosition = new Vector2 (0, 190);
					CommonUtil.SetActiveSafe (m_DialogBg.gameObject, false);
				}
				m_ReplayButton.onClick.AddListener (OnReplayButtonClick);
				m_QuitButton.onClick.AddListener (OnQuitButtonClick);
				break;
			// On the map, the first button keeps the player in the game by closing the dialog, and
			// the second leads to quitting the app.
			case "LevelMap":
				BannerAdController.Instance ().RequestBannerAd (AdManager.GetBannerID (), OnBannerAdLoaded, OnBannerADOPened, OnBannerADLeftApp);
				m_Background.sizeDelta = new Vector2 (m_Background.sizeDelta.x, 1080);
				CommonUtil.SetActiveSafe (m_DialogBg.gameObject, true);
				CommonUtil.SetActiveSafe (m_DialogProps.gameObject, false);
				CommonUtil.SetActiveSafe (m_DialogText.gameObject, true);
				CommonUtil.SetActiveSafe (m_Remark.gameObject, false);
				CommonUtil.SetActiveSafe (m_DialogText.gameObject, true);
				m_NPC.rectTransform.anchoredPosition = new Vector2 (-290, 210);
				m_ReplayButton.onClick.AddListener (OnCloseButtonClick);
				m_QuitButton.onClick.AddListener (OnQuitGameButtonClick);
				Text txt = m_ReplayButton.GetComponentInChildren<Text> ();
				// Re-labels the replay button through its localization term, because on the map it
				// means "keep playing" rather than "replay".
				txt.GetComponent<I2.Loc.Localize> ().Term = "Quit_KeepPlaying";
				break;
			// Outside the two scenes, both buttons just close the dialog and an error is logged.
			default:
				//表示两个场景之外
				m_ReplayButton.onClick.AddListener (OnCloseButtonClick);
				m_QuitButton.onClick.AddListener (OnCloseButtonClick);
				Debug.LogError ("QuitGameTipUI: （" + sceneName + "） this Dialog should not appear here !");
				break;
			}
		}

		/// <summary>
		/// 设置退出当前关卡弹框的表现
		/// </summary>
		/// <param name="isLifeSpend">如果退出当前关卡会失去体力值的话，true.否则false</param>
		/// <param name="isFromMenu">Is from menu.</param>
		public void SetUIStatus (bool isLifeSpend, bool isFromMenu)
		{
			if (isLifeSpend) {
				m_QuitBtnHeartBreak.gameObject.SetActive (true);
				m_QuitBtnText.gameObject.SetActive (false);
			} else {
				m_QuitBtnHeartBreak.gameObject.SetActive (false);
				m_QuitBtnText.gameObject.SetActive (true);
			}
			m_QuitFromMenuItem = isFromMenu;
			if (GameController.Instance != null) {
				GameController.Instance.InProcessing = true;
			}
		}

		private void OnReplayButtonClick ()
		{
			SoundControl.Instance.PlayButtonClick ();
			StartCoroutine (OnReplayButtonClickWithInterval ());
		}

		/// <summary>
		/// Waits 0.5 s, plays the hide animation and waits for it to finish, then flags a replay.
		/// The level reloads only inside the interstitial callback, so the dialog is dismissed just
		/// before the scene changes.
		/// </summary>
		private IEnumerator OnReplayButtonClickWithInterval ()
		{
			yield return new WaitForSeconds (0.5f);
			tipCanvasAnimObject.GetComponent<Animation> ().Play ("HideTipCanvasAnim");
			yield return new WaitForSeconds (CommonDefine.hideTipCanvasAnimWaitSec);
			GameData.Instance.isReplay = true;
			// Failure bookkeeping runs only when the player has made the first move. The action is
			// "replay" if the level has a score above zero, otherwise "play".
			if (GameController.Instance != null && GameController.Instance.mFirstMove) {
				if (GameController.Instance.levelInfo != null && GameController.Instance.levelInfo.levelId == GameInfoManager.CreateInstance ().highestPassedLevel + 1) {
					GameController.Instance.UpdateLevelDateWhenCompleteForActs (false);
				}
				bool hasBeenSuccess = GameInfoManager.CreateInstance ().GetLevelHighestScore (GameController.Instance.levelInfo.levelId) > 0;
				GaAnalyticsV4.SendGAData (GaAnalyticsV4.CATEGORY_LEVEL_FAILED, hasBeenSuccess ? GaAnalyticsV4.ACTION_REPLAY : GaAnalyticsV4.ACTION_PLAY, GaAnalyticsV4.LABEL_LEVEL + GameController.Instance.levelInfo.levelId);
			}
			InterstitialAdController.Instance.ShowInterstitialAd (() => {
				DialogUIManager.Instance.DismissUI (this);
				GameData.Instance.LoadSence (SenceType.Game);
			});
		}

		/// <summary>
		/// 关卡内退出按钮逻辑        退出条件：首步之后
		/// </summary>
		public void OnQuitButtonClick ()
		{
			if (GameController.Instance != null && GameController.Instance.mFirstMove) {
				if (GameController.Instance != null && GameController.Instance.levelInfo != null && GameController.Instance.levelInfo.levelId == GameInfoManager.CreateInstance ().highestPassedLevel + 1) {
					GameController.Instance.UpdateLevelDateWhenCompleteForActs (false);
				}
				//GA打点
				bool hasBeenSuccess = GameInfoManager.CreateInstance ().GetLevelHighestScore (GameController.Instance.levelInfo.levelId) > 0;
				GaAnalyticsV4.SendGAData (GaAnalyticsV4.CATEGORY_LEVEL_FAILED, hasBeenSuccess ? GaAnalyticsV4.ACTION_REPLAY : GaAnalyticsV4.ACTION_PLAY, GaAnalyticsV4.LABEL_LEVEL + GameController.Instance.levelInfo.levelId);
			}

			//埋点
			EventItemUtil.GetInstance ().SaveEventItemToLocal (m_QuitFromMenuItem ? "11" : "10", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, GameData.Instance.currentLevelInfo.levelId);
			//条件判定，如果激活，则走动画逻辑，如果没激活，说明是从LevelMap中显示出来的，此时非常简单点一下就没了，动画逻辑没有写
			if (this.gameObject.activeInHierarchy) {
				SoundControl.Instance.PlayButtonClick ();
				StartCoroutine (OnQuitButtonClickWithInterval ());
			} else {
				InterstitialAdController.Instance.ShowInterstitialAd (() => {
					DialogUIManager.Instance.DismissUI (this);
					GameData.Instance.LoadSence (SenceType.LevelMap);
				});
			}
		}

		/// <summary>
		/// 地图界面退出按钮
		/// </summary>
		private void OnQuitGameButtonClick ()
		{
			SoundControl.Instance.PlayButtonClick ();
			DialogUIManager.Instance.DismissUI (this);
			AdmobInteritialAdManager.Instance ().ShowAdmobInteritialAd (AdManager.ADShowPlace.AppQuit, () => {
				ShowGameQuitAnim ();
			}, () => {
				CommonUtil.CallQuit ();
			});
		}

		/// <summary>
		/// 显示关闭游戏的动画表现
		/// </summary>
		private void ShowGameQuitAnim ()
		{
			MapTopPanelControl.Instance.ShowQuit3SAnim ();
		}

		/// <summary>
		/// 退出按钮响应方法
		/// </summary>
		/// <returns>The quit button click with interval.</returns>
		private IEnumerator OnQuitButtonClickWithInterval ()
		{
			yield return new WaitForSeconds (0.5f);
			tipCanvasAnimObject.GetComponent<Animation> ().Play ("HideTipCanvasAnim");
			yield return new WaitForSeconds (CommonDefine.hideTipCanvasAnimWaitSec);
			InterstitialAdController.Instance.ShowInterstitialAd (() => {
				DialogUIManager.Instance.DismissUI (this);
				GameData.Instance.LoadSence (SenceType.LevelMap);
			});
		}

		private void OnCloseButtonClick ()
		{
			SoundControl.Instance.PlayButtonClick ();
			StartCoroutine (DelayOnCloseButtonClick ());
		}

		/// <summary>
		/// Unlike the replay and quit paths, the hide animation starts at once, with no 0.5 s
		/// delay. After it, the menu is told its background was clicked if a MenuControl is
		/// attached. The dialog is dismissed and InProcessing is cleared, in that order.
		/// </summary>
		private IEnumerator DelayOnCloseButtonClick ()
		{
			tipCanvasAnimObject.GetComponent<Animation> ().Play ("HideTipCanvasAnim");

			yield return new WaitForSeconds (CommonDefine.hideTipCanvasAnimWaitSec);
			if (m_MenuControl != null && m_MenuControl.GetComponent<MenuControl> () != null) {
				m_MenuControl.GetComponent<MenuControl> ().BackgroundOnClick ();
			}
			//如果最后没有Dismiss的话，是会导致永久增加屏蔽层的。
			DialogUIManager.Instance.DismissUI (this);
			if (GameController.Instance != null) {
				GameController.Instance.InProcessing = false;
			}
		}

		/// <summary>
		/// 获得dialog的左下角道具
		/// </summary>
		private void SetDialogBgProps ()
		{
			int scores = WinStreakLevelActivities.Instance ().LevelActData ().mWindCount;

			List<Transform> objList = ExtentionMethod.GetChildCollection (m_DialogProps);
			Debug.Log ("获得子物体一共" + objList.Count + "个。");
			foreach (var item in objList) {
				CommonUtil.SetActiveSafe (item.gameObject, false);
				item.GetComponentInChildren<Text> (true).text = string.Empty;
			}
			for (int i = 1; i <= (scores > 7 ? 7 : scores); i++) {
				if (i < 5) {
					CommonUtil.SetActiveSafe (objList[i - 1].gameObject, true);
					if (i == 4) {
						objList[i - 1].GetComponent<Image> ().sprite = add3MovePic;
					}
				} else if (i >= 5) {
					int multiple = (i - 1) / 4 + 1;
					int remaindr = i % 4;
					if (remaindr == 3) {
						objList[remaindr].GetComponent<Image> ().sprite = add5MovePic;
					} else {
						objList[remaindr].GetComponentInChildren<Text> ().text = "x" + multiple;
					}
				}
			}
		}


		#region banner广告回调
		private void OnBannerAdLoaded ()
		{
		}

		/// <summary>
		/// Sends a click-tracking event named after the current scene; no event is sent in other
		/// scenes.
		/// </summary>
		private void OnBannerADOPened ()
		{
			//切换埋点
			switch (SceneManager.GetActiveScene ().name) {
			case "Game":
				AppsFlyerControl.Instance.TrackEvent ("QuitGame_banner_ InGame Admob Ad  Click", string.Empty);
				break;
			case "LevelMap":
				AppsFlyerControl.Instance.TrackEvent ("QuitGame_banner_InMap Admob Ad  Click", string.Empty);
				break;
			}
		}

		private void OnBannerADLeftApp ()
		{

		}

		#endregion
		#endregion
	}
}
