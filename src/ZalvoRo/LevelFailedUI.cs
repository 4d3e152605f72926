/*
 * Level-failed dialog. Show saves the score, sends analytics and opens the dialog. While it is
 * open the player can pick owned AddMoves, TNT or ElimAnyColor props for a replay, or buy ones
 * they lack. Replay reloads the Game scene with that selection; close loads the level map. With
 * fromType 1 both go straight on; any other value shows an interstitial ad first and continues in
 * its callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ZalvoRo
{
	public class LevelFailedUI : BaseTipUI
	{
		public Text m_LevelText;
		public Button m_ReplayButton;
		public Button m_Closebutton;
		public PropsItemUI m_AddMovesProps;
		public PropsItemUI m_TNTProps;
		public PropsItemUI m_UniversalProps;

		LevelInfo mLevelInfo;
		int mScore;
		bool mStarted;
		List<PropsInfo> mSelectedPropsList;
		public GameObject tipCanvasAnimObject;

		public bool CanAdd5MovesClick;
		public bool CanTNTClick;
		public bool CanAnyColorClick;
		public bool HasPropsSelected;

		/// <summary>
		/// -1 by default; only the value 1 skips the interstitial.
		/// </summary>
		int mFromtype = -1;

		/// <summary>
		/// Use this for initialization
		/// <summary>

		void Start ()
		{
			// Counts a play only while the share control reports the level show as not done.
			if (!FBAchievementShareControl._instance.IsLevelShowDone()) {

				FBAchievementShareControl._instance.AddPlayLevelTime(false);
			}
			// One-time setup; on later opens Show refreshes the text and selection, since mStarted
			// is then true.
			if (!mStarted) {
				m_ReplayButton.onClick.AddListener (OnReplayButtonClick);
				m_Closebutton.onClick.AddListener (OnCloseButtonClick);
				m_AddMovesProps.SetPropsInfo (PropsConfig.Instance.GetPropsInfo (PropsEffectType.AddMoves), OnSelectedPropsItem);
				m_TNTProps.SetPropsInfo (PropsConfig.Instance.GetPropsInfo (PropsEffectType.TNT), OnSelectedPropsItem);
				m_UniversalProps.SetPropsInfo (PropsConfig.Instance.GetPropsInfo (PropsEffectType.ElimAnyColor), OnSelectedPropsItem);
				mSelectedPropsList = new List<PropsInfo> ();
				UpdateContent ();
				mStarted = true;
			}
			OnBackClick = OnCloseButtonClick;
			// Music stays off while the dialog is open; both exit paths turn it back on only if
			// the MUSIC pref is 1.
			MusicControl.Instance.MusicOFF ();
		}
		
		void UpdateContent ()
		{
			// The localized term is used as a format string, with levelId filling {0}.
			m_LevelText.text = string.Format (I2.Loc.ScriptLocalization.Get(m_LevelText.GetComponent<I2.Loc.Localize>().Term), mLevelInfo.levelId);
		}

		void OnSelectedPropsItem (PropsItemUI propsItem, bool selected)
		{
			PropsInfo propsInfo = propsItem.GetPropsInfo ();
			// Owned props toggle in and out of the selection; the Contains checks keep it free of
			// duplicates.
			if (propsInfo.propsNum > 0) {
				if (selected) {
					if (!mSelectedPropsList.Contains (propsInfo)) {
						mSelectedPropsList.Add (propsInfo);
						CanAdd5MovesClick = false;
						CanAnyColorClick = false;
						CanTNTClick = false;
					}
				} else {
					if (mSelectedPropsList.Contains (propsInfo)) {
						mSelectedPropsList.Remove (propsInfo);
					}
				}
			} else {
				// With none owned, the dialog is dismissed before the buy tip opens and is shown
				// again in the tip's callback whether or not the purchase succeeded.
				if(!propsItem.CanOpenAgain())
				{
					return;
				}
				// 先关闭LevelFailUI在打开商店UI
				DialogUIManager.Instance.DismissUI(this);

				CommonTipUI.Instance.ShowBuyPropsTip(propsInfo, delegate(bool isSuccess) {
					if(isSuccess) {
						propsItem.AutoRefreshAndBuyProp();
					}
					// 商店界面关掉之后再打开失败界面
					DialogUIManager.Instance.ShowDialogUI(this, DialogUIManager.ShowType.Append);
				},BuyFrom.TipFailed);
			}
		}

		void OnReplayButtonClick ()
		{
			SoundControl.Instance.PlayButtonClick ();
			StartCoroutine(OnReplayButtonClickWithInterval());
		}

		IEnumerator OnReplayButtonClickWithInterval()
		{
			yield return new WaitForSeconds(0.5f);
			if (PlayerPrefs.GetInt (CommonDefine.MUSIC) == 1)
			{
				MusicControl.Instance.MusicON ();
			}
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
			// Both branches run the same steps; the else branch only defers them until the
			// interstitial callback.
			if(mFromtype == 1)
			{
				DialogUIManager.Instance.DismissUI (this);
				GameData.Instance.currentLevelInfo = mLevelInfo;
				GameData.Instance.isReplay = true;
				// GameData gets this same list object, so the Clear in a later Show also empties
				// GameData.selectPropsList.
				GameData.Instance.selectPropsList = mSelectedPropsList;
				// Clearing means the replay starts with an empty reward list.
				if (GameData.Instance.rewardPropsList != null) {
					GameData.Instance.rewardPropsList.Clear ();
				}
				GameData.Instance.LoadSence (SenceType.Game);
			}
			else {
				InterstitialAdController.Instance.ShowInterstitialAd(new VoidDelegate(() => {
					DialogUIManager.Instance.DismissUI (this);
					GameData.Instance.currentLevelInfo = mLevelInfo;
					GameData.Instance.isReplay = true;
					GameData.Instance.selectPropsList = mSelectedPropsList;
					if (GameData.Instance.rewardPropsList != null) {
						GameData.Instance.rewardPropsList.Clear ();
					}
					GameData.Instance.LoadSence (SenceType.Game);
				}), null);
			}

		}

		void OnCloseButtonClick ()
		{
			SoundControl.Instance.PlayButtonClick ();
			StartCoroutine(DelayOnCloseButtonClick());
		}

		IEnumerator DelayOnCloseButtonClick () {
			if (PlayerPrefs.GetInt (CommonDefine.MUSIC) == 1)
			{
				MusicControl.Instance.MusicON ();
			}
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
			if(mFromtype == 1)
			{
				DialogUIManager.Instance.DismissUI (this);
				GameData.Instance.LoadSence (SenceType.LevelMap);
			} else {
				InterstitialAdController.Instance.ShowInterstitialAd(new VoidDelegate(() => {
					DialogUIManager.Instance.DismissUI (this);
					GameData.Instance.LoadSence (SenceType.LevelMap);
				}), null);
			}
		}

		public void Show (LevelInfo levelInfo, int score,int fromType = -1)
		{
			// Captured before SaveResult so the check below can tell whether saving raised the
			// highest passed level.
			int mHighestPassedBeforeLvl = GameInfoManager.CreateInstance ().highestPassedLevel;
			mLevelInfo = levelInfo;
			mScore = score;
			levelInfo.SaveResult(mScore);
			mFromtype = fromType;
			if (mStarted) {
				UpdateContent ();
				mSelectedPropsList.Clear ();
			}

			EventItemUtil.GetInstance().SaveEventItemToLocal("13", string.Empty, string.Empty,
				string.Empty, string.Empty, string.Empty, string.Empty, levelInfo.levelId);

			// Counts as a replay when the level already has a recorded high score above 0, read
			// after SaveResult.
			bool isReplay = GameInfoManager.CreateInstance().GetLevelHighestScore(levelInfo.levelId) > 0;
			GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_LEVEL_FAILED, isReplay ? GaAnalyticsV4.ACTION_REPLAY : GaAnalyticsV4.ACTION_PLAY,
									GaAnalyticsV4.LABEL_LEVEL + levelInfo.levelId);
			GameInfoManager.CreateInstance().WhichLevelFail(levelInfo.levelId);
			if (GameController.Instance != null)
			{
				// Example: highest passed is 10 before and after saving, and levelId is 11, so the
				// second condition holds and the update runs.
				if(GameInfoManager.CreateInstance().highestPassedLevel > mHighestPassedBeforeLvl
					|| mLevelInfo.levelId > GameInfoManager.CreateInstance ().highestPassedLevel)
				{
					GameController.Instance.UpdateLevelDateWhenCompleteForActs(true);
				}
			}

			DialogUIManager.Instance.ShowDialogUI (this, DialogUIManager.ShowType.Append);
		}
	}
}
