/*
 * Shows a promo dialog that either opens a store page or closes. Opening it sets the static
 * MenuControl.isMenuMaskShow to true, and each exit path sets it back to false. The static
 * iconClick picks which of two store URLs is opened and which analytics action is sent. In the
 * Game scene every exit loads the LevelMap scene; in other scenes the dialog only deactivates
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ZalvoRo
{
	public class SweetHugUI : BaseTipUI
	{
		public Button CloseButton;
		public Button PlayNowButton;
		public GameObject tipCanvasAnimObject;
		//icon是否点击，否则就是delay点击
		public static bool iconClick = false;

		void Start ()
		{
			PlayNowButton.onClick.AddListener (StartGpDownSweetHug);
			CloseButton.onClick.AddListener (CloseButtonClicked);
			//新增加的返回键监听
			OnBackClick = new BackEventListener (OnBackPress);
			MenuControl.isMenuMaskShow = true;
		}

		private void CloseButtonClicked ()
		{
			StartCoroutine (delayClose ());
		}


		/// <summary>
		/// The back key plays the hide animation before leaving; the close button skips the
		/// animation and only waits 0.3 s.
		/// </summary>
		private void OnBackPress ()
		{
			SoundControl.Instance.PlayButtonClick ();
			tipCanvasAnimObject.GetComponent<Animation> ().Play ("HideTipCanvasAnim");
			StartCoroutine (delayBackPress ());
		}

		/// <summary>
		/// Waits for the hide animation to finish, then leaves the same way as delayClose.
		/// </summary>
		private IEnumerator delayBackPress ()
		{
			yield return new WaitForSeconds (CommonDefine.hideTipCanvasAnimWaitSec);
			if (string.Equals (SceneManager.GetActiveScene ().name, "Game")) {
				GameData.Instance.LoadSence (SenceType.LevelMap);
			} else {
				this.gameObject.SetActive (false);
			}
			MenuControl.isMenuMaskShow = false;
		}

		/// <summary>
		/// Delays the close. 延迟关闭
		/// </summary>
		/// <returns>The close.</returns>
		private IEnumerator delayClose ()
		{
			yield return new WaitForSeconds (0.3f);
			//在这里做跳转操作
			if (string.Equals (SceneManager.GetActiveScene ().name, "Game")) {
				GameData.Instance.LoadSence (SenceType.LevelMap);
			} else {
				this.gameObject.SetActive (false);
			}
			MenuControl.isMenuMaskShow = false;
		}

		/// <summary>
		/// Clears the menu mask flag at once, before the 0.5 s wait in OpenGP.
		/// </summary>
		public void StartGpDownSweetHug ()
		{
			Debug.Log ("打开GP或网站");
			SoundControl.Instance.PlayButtonClick ();
			StartCoroutine (OpenGP ());
			MenuControl.isMenuMaskShow = false;
		}

		/// <summary>
		/// The dialog deactivates itself before opening the URL; the statements after that still
		/// run in the same coroutine step, since there is no further yield.
		/// </summary>
		private IEnumerator OpenGP ()
		{
			yield return new WaitForSeconds (0.5f);
			gameObject.SetActive (false);
			if (iconClick) {
				string url = "https://play.google.com/store/apps/details?id=com.qualabex.sweethug&referrer=utm_source%3DFruitGo%26utm_medium%3DMap%26utm_campaign%3DIcon_ad";
				Application.OpenURL (url);
				Debug.Log ("SweetHug:---> " + url);
			} else {
				string url = "https://play.google.com/store/apps/details?id=com.qualabex.sweethug&referrer=utm_source%3DFruitGo%26utm_medium%3DResultQuit%26utm_campaign%3DInterstitial_ad";
				Application.OpenURL (url);
				Debug.Log ("SweetHug:---> " + url);
			}
			GaAnalyticsV4.SendGAData (GaAnalyticsV4.CATEGORY_SWEETHUG_AD_CLICK, iconClick ? GaAnalyticsV4.ACTION_SWEETHUG_AD_ICON_CLICK : GaAnalyticsV4.ACTION_SWEETHUG_AD_STOP_PLAYING, string.Empty);
			if (string.Equals (SceneManager.GetActiveScene ().name, "Game")) {
				GameData.Instance.LoadSence (SenceType.LevelMap);
			}
		}
	}
}
