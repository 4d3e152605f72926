/*
 * Shows a level-complete banner that closes itself 1.5 s after appearing. Closing plays the hide
 * animation, waits, deactivates the object, and calls the onClose passed to Show.
 */
using UnityEngine;
using System.Collections;

namespace ZalvoRo
{
	/// <summary>
	/// Level completed tip ui.
	/// </summary>
	public class LevelCompletedTipUI : MonoBehaviour {

		VoidDelegate mOnClose;

		bool mStarted = false;

		bool mHasShow = false;


		public GameObject tipCanvasAnimObject;

		void Start ()
		{
			// Start runs once, on the first activation, and arms the timer then; later shows are
			// armed by Show.
			if (!mStarted) {
				Invoke ("Close", 1.5f);
				mStarted = true;
			}
			SoundControl.Instance.PlayLevelCompelete ();
		}

		void OnDisable()
		{
		}

		public bool hasShow {
			get {
				return mHasShow;
			}
		}

		public void Show(VoidDelegate onClose)
		{
			mOnClose = onClose;
			gameObject.SetActive (true);
			mHasShow = true;
			// On the first Show, Start has not run yet, so the timer is left to Start. IsInvoking
			// stops a second pending Close from being queued.
			if (mStarted && !IsInvoking ("Close")) {
				Invoke ("Close", 1.5f);
			}
		}

		/// <summary>
		/// Close this instance.
		/// </summary>
		void Close()
		{
			StartCoroutine (DelayClose ());
		}


		IEnumerator DelayClose () {
			tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
			yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
			gameObject.SetActive (false);
			if (mOnClose != null) {
				mOnClose ();
			}
		}

	}
}
