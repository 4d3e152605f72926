/*
 * Shows the level-target intro panel, then closes it 1.5 s later and starts the level. Start and
 * Show both schedule Close, and the mStarted and IsInvoking checks keep a Close from being
 * scheduled twice. Close fades the panel, moves the target list onto the in-game target UI, clears
 * InProcessing, and then starts the game directly or after the reward-video tip.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace ZalvoRo
{
	public class TargetTipUI : MonoBehaviour
	{
		public TargetUI m_TargetUI;
		public Image m_Background;
		public Image m_TargetBg;
		public Image m_TitleBg;
		public Text m_Title;
		public Image m_Npc;
		public Image m_Mask;

		private LevelInfo mLevelInfo;
		private bool mStarted = false;

		/// <summary>
		/// Show can run before Start; in that case only Start schedules Close, and the sound plays
		/// on every Start.
		/// </summary>
		private void Start ()
		{
			if (!mStarted) {
				if (GameController.Instance != null) {
					GameController.Instance.InProcessing = true;
				}
				Invoke ("Close", 1.5f);
				mStarted = true;
			}
			SoundControl.Instance.PlayLevelTaskAppear2 ();
		}

		public void OnDestroy ()
		{
			// Cancels a pending Close so it does not run on a destroyed object.
			CancelInvoke ();
		}

		public void Show (Dictionary<string, int> targetDic)
		{
			// Disables the canvas tagged "MaskCanvas" if one exists, so it does not cover the
			// intro.
			GameObject mask = GameObject.FindGameObjectWithTag ("MaskCanvas");
			if (mask != null) {
				mask.GetComponent<Canvas> ().enabled = false;              
			}
			this.gameObject.SetActive (true);
			m_TargetUI.ShowTarget (targetDic);
			if (mStarted && !IsInvoking ("Close")) {
				if (GameController.Instance != null) {
					GameController.Instance.InProcessing = true;
				}
				Invoke ("Close", 1.5f);
			}
		}

		public void Close ()
		{
			float duration = 0.25f;
			m_TargetBg.DOFade (0, duration);
			m_TitleBg.DOFade (0, duration);
			m_Title.DOFade (0, duration);
			m_Npc.DOFade (0, duration);
			// The move to the in-game target position starts only after the background fade (0.25
			// s) ends, and the move takes 0.5 s.
			m_Background.DOFade (0, duration).OnComplete (() => {
				m_TargetUI.transform.DOMove (GameController.Instance.m_GameUI.m_TargetUI.transform.position, 0.5f).OnComplete (() => {
					m_Mask.gameObject.SetActive (false);
					this.gameObject.SetActive (false);
					if (GameController.Instance != null) {
						GameController.Instance.InProcessing = false;
					}
					// Whether the start-of-game reward video is offered decides between showing
					// the tip, with StartGame as its callback, and starting the game at once.
					if (GameInfoManager.CreateInstance ().CanShowFailWatchVideo (GameInfoManager.ShowVideoType.GameStartRewardProps)) {
						GaAnalyticsV4.SendGAData (GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REQUEST_STARTINGBOOSTER, null);
						CommonTipUI.Instance.ShowFailWatchVideoTip (GameController.Instance.StartGame);
					}
					else {
						GameController.Instance.StartGame ();
					}
				});
				SoundControl.Instance.PlayLevelTaskAppear ();
			});
		}
	}
}
