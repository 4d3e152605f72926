using UnityEngine;
using DG.Tweening;
/// <summary>
/// Ad button control.
/// </summary>
public class AdButtonControl : MonoBehaviour {
	public delegate void AdRewardVideoFinishedDelegate();
	/// <summary>
	/// Holds a single callback; registering again replaces the old one rather than adding to it.
	/// </summary>
	public AdRewardVideoFinishedDelegate mAdRewardVideoFinishedCallback;      
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
	}
	/// <summary>
	/// Ons the ad reward video call back.
	/// </summary>
	private void OnAdRewardVideoCallBack()
	{
		// Both handlers come off together, so the callback runs at most once per subscription.
		ZalvoRo.AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
		ZalvoRo.AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
	}
	static ZalvoRo.StringDelegate og;
    /// <summary>
    /// Rewards the video finished.
    /// </summary>
    /// <param name="tag">Tag.</param>
    private void rewardVideoFinished(string tag)
    {
		GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REWARD_DAILYSPINNER, null);
		if (mAdRewardVideoFinishedCallback != null)
		{
			Debug.Log("rewardVideoFinished");
			mAdRewardVideoFinishedCallback();
		}else{
			Debug.Log("rewardVideoFinished is null");
		}
        // Unsubscribe after the callback has run, so its work finishes before the ad events are
        // detached.
        OnAdRewardVideoCallBack();
    }

    /// <summary>
    /// Rewards the video failed.
    /// </summary>
    /// <param name="tag">Tag.</param>
    private void rewardVideoFailed(string tag)
    {
		Debug.Log("rewardVideoFailed");
        OnAdRewardVideoCallBack();
        
    }
	/// <summary>
	/// Ads the reward video finished callback.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void AdRewardVideoFinishedCallback(AdRewardVideoFinishedDelegate callback)
	{
		mAdRewardVideoFinishedCallback = callback;
	}
	/// <summary>
	/// Removes the reward video finished callback.
	/// </summary>
	public void RemoveRewardVideoFinishedCallback()
	{
		mAdRewardVideoFinishedCallback = null;
	}
	/// <summary>
	/// Static, so the flag is shared by every instance of the button.
	/// </summary>
	public static bool mSpinButtonClick=false;
	/// <summary>
	/// Handles a click on the spin button by showing a reward video.
	/// </summary>
    public void OnSpinButtonClick()
    { ZalvoRo.SoundControl.Instance.PlayButtonClick();
        // Each click detaches these handlers before adding them, so they stay attached once until
        // the video finishes or fails.
        OnAdRewardVideoCallBack();
        ZalvoRo.AdManager.rewardVideoFinishedHandler += rewardVideoFinished;

        ZalvoRo.AdManager.rewardVideoFailedHandler += rewardVideoFailed;
		mSpinButtonClick = true;

		// The lambda logs the click analytics; the reward analytics are sent from
		// rewardVideoFinished.
		QMonoSingleton<ZalvoRo.AdManager>.Instance().ShowVideo((tag ) =>
		{
			GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_CLICK_DAILYSPINNER, null);     
		});
    }
}
