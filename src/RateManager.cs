/*
 * Runs a three-step rating prompt on one shared HaveFunDialogUI. CheckLevel opens the first
 * dialog, "having fun", when the level's config asks for it and the player has not already chosen
 * to rate. Yes on that dialog moves to the rate-us step and No moves to the feedback step. Every
 * path that ends the flow hides the dialog, waits CommonDefine.hideTipCanvasAnimWaitSec, fires
 * CloseHandle and dismisses the dialog, and some then open the store page or a feedback email. An
 * analytics event is sent each time a step is shown.
 */
using UnityEngine;
using System.Collections;
using ZalvoRo;

public class RateManager : MonoBehaviour
{
	public enum RateDialgType
    {
		HAVEFUN_DIALOG = 0,
		RATEUS_DIALOG = 1,
		FEEDBACK_DIALOG = 2,
	}

	/// <summary>
	/// CloseHandle fires once each time the flow ends, whichever button ended it, so callers can
	/// resume after the prompt.
	/// </summary>
	public delegate void OnRateCloseHandle();
	public event OnRateCloseHandle CloseHandle;

	public HaveFunDialogUI mHaveFunDialogUI;

	// Use this for initialization
	void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}

	public void CheckLevel(int currentLevel)
    {
		// The stored flag is only ever written as "Y", by RateYesClicked, so after one Sure on the
		// rate-us step this prompt never appears again.
		string levelClicked = ZalvoRo.ArchiveManager.GetString(ZalvoRo.CommonDefine.LevelRateButtonClicked);

		if (levelClicked.Equals("Y"))
        {
			return;
		}

		// Whether a level prompts is decided per level by LevelConfig, so the prompt appears only
		// on levels flagged there.
		bool needRate = ZalvoRo.LevelConfig.Instance.GetLevelInfo(currentLevel).needRateGuide;

		if (needRate)
        {
			ShowHaveFunDialogUI(false);
		}
	}

	/// <summary>
	/// Plain assignment replaces every earlier subscriber, so only the last handle passed in is
	/// called.
	/// </summary>
	public void CallBackClosehandle(OnRateCloseHandle handle)
    {
		CloseHandle = handle;
    }

	void HaveFunBtnYesClicked()
    {
		// The dialog hides itself and, after the wait, rebinds to these callbacks and reappears as
		// the rate-us step.
		mHaveFunDialogUI.CloseAndShowNextDialog(RateDialgType.RATEUS_DIALOG, RateYesClicked, RateBtnNoClicked, RateBtnClose);
		GaAnalyticsV4.SendGAData("TestCategory", "Dialog", "ReteUsDialog");
	}

	void HaveFunBtnNoClicked()
    {
		mHaveFunDialogUI.CloseAndShowNextDialog(RateDialgType.FEEDBACK_DIALOG, FeedBackYesClicked, FeedBackBtnNoClicked, FeedBackBtnClose);
		GaAnalyticsV4.SendGAData("TestCategory", "Dialog", "FeedBackDialog");
    }

	void HaveFunBtnClose()
    {
		if (CloseHandle != null)
        {
			CloseHandle();
		}

		// Unlike the other end paths, CloseHandle runs here before the hide animation has
		// finished.
		mHaveFunDialogUI.CloseWithDelay();
    }

	public void ShowHaveFunDialogUI(bool inGame)
    {
		mHaveFunDialogUI.AddDialogAttribute(RateDialgType.HAVEFUN_DIALOG, HaveFunBtnYesClicked, HaveFunBtnNoClicked, HaveFunBtnClose);
		DialogUIManager.Instance.ShowDialogUI(mHaveFunDialogUI, DialogUIManager.ShowType.Append);
		GaAnalyticsV4.SendGAData("TestCategory", "Dialog", "ReteChooseDialog");
	}

	void RateYesClicked()
    {
		// The flag is saved before any delay, so it is recorded even if the coroutine never
		// completes.
		ZalvoRo.ArchiveManager.SetString(ZalvoRo.CommonDefine.LevelRateButtonClicked, "Y");
		mHaveFunDialogUI.Close();
		StartCoroutine(DelayRateYesClicked());
	}

	IEnumerator DelayRateYesClicked()
    {
		// Waiting the same interval as the dialog's hide animation lets it finish before the
		// dialog is dismissed.
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		if (CloseHandle != null)
        {
			CloseHandle();
		}
		DialogUIManager.Instance.DismissUI(mHaveFunDialogUI);
		// The store link is the concatenation of two constants.
		Application.OpenURL(CommonDefine.FruitGoGpURl+CommonDefine.RateGpUrlReffer);
	}

	void RateBtnNoClicked()
    {
		mHaveFunDialogUI.Close();
		StartCoroutine(DelayRateBtnNoClicked());
	}

	IEnumerator DelayRateBtnNoClicked()
	{
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		if (CloseHandle != null) {
			CloseHandle ();
		}
		DialogUIManager.Instance.DismissUI(mHaveFunDialogUI);
	}

	void RateBtnClose()
    {
		mHaveFunDialogUI.Close();
		StartCoroutine(DelayRateBtnClose());
	}

	IEnumerator DelayRateBtnClose()
	{
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		if (CloseHandle != null) {
			CloseHandle ();
		}
		DialogUIManager.Instance.DismissUI(mHaveFunDialogUI);
	}

	void FeedBackYesClicked()
    {
		mHaveFunDialogUI.Close();
		StartCoroutine(DelayFeedBackYesClicked());
	}

	IEnumerator DelayFeedBackYesClicked()
	{
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		if (CloseHandle != null) {
			CloseHandle ();
		}
		DialogUIManager.Instance.DismissUI(mHaveFunDialogUI);
		// The feedback email opens only after the dialog is gone, with the app version passed
		// along.
		AndroidMethodUtil.FeedBackEmail(CommonDefine.FEEDBACK_EMAIL, Application.version);
	}

	void FeedBackBtnNoClicked()
    {
		mHaveFunDialogUI.Close();
		StartCoroutine(DelayFeedBackBtnNoClicked());
	}

	IEnumerator DelayFeedBackBtnNoClicked()
	{
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		if (CloseHandle != null) {
			CloseHandle ();
		}
		DialogUIManager.Instance.DismissUI(mHaveFunDialogUI);
	}

	void FeedBackBtnClose()
    {
		mHaveFunDialogUI.Close();
		StartCoroutine(DelayFeedBackBtnClose());
	}

	IEnumerator DelayFeedBackBtnClose()
	{
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		if (CloseHandle != null) {
			CloseHandle ();
		}
		DialogUIManager.Instance.DismissUI(mHaveFunDialogUI);
	}

	/// <summary>
	/// Fetches the current Android activity through UnityPlayer and calls its openFeedbackPage with
	/// fixed arguments, so it needs an Android player with that method.
	/// </summary>
	public void OpenFeedBackEMail()
    {
		AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("openFeedbackPage", "feedback@mail.example", "1.0.0");
    }

}
