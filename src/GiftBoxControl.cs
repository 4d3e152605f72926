/*
 * Shows a gift box button for a level rush event, with a countdown to an end time saved in
 * ArchiveManager. ShowGiftBox picks the sprite and analytics label, plays a first-show path once
 * per box type, schedules a repeating pulse animation and then calls StartTimeChange.
 * StartTimeChange computes the remaining time and starts the one-second TickdownChange loop. That
 * loop hides the box and cancels every scheduled call once the time goes negative. ChangeTimeSpan
 * recomputes the remaining time from the clock on each focus change.
 */
using UnityEngine;
using ZalvoRo;
using UnityEngine.UI;
using System;

public class GiftBoxControl : MonoBehaviour {

	public enum BoxType{
		Box1=0,
		Box2,
	}
	public GameObject mGiftBox; 
	public GameObject mGiftShine;
	public GameObject mGiftTimeObject;
	public Text mTimeText;
	public TimeSpan mTimeSpan; 
	public BoxType mBoxType;
	private bool isTimeSpanShow;

	/// <summary>
	/// Static, so the delay chosen in ShowGiftBox is shared by every GiftBoxControl instance.
	/// </summary>
	private static float delayTime = 0;
	private bool isSantaGiftTime;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// The Christmas sprite and isSantaGiftTime are set before the early return below. They
	/// therefore stay in effect even when the call returns without showing the box or starting the
	/// countdown.
	/// </summary>
	public void ShowGiftBox(BoxType type){
        string referrer = "";
        if (LevelRushManager.IsChristmasLevelRush() == LevelRushManager.LevelRushType.ChristmasLevelRush)
        {
            isSantaGiftTime = true;
            mGiftBox.GetComponent<Image>().sprite = SantaGiftUI._instance.santa_socks;
            referrer = GaAnalyticsV4.LABEL_SANTA_GIFT;
        }
        else
        {
            referrer = GaAnalyticsV4.LABEL_LEVEL_RUSH;
        }
        if (GameData.Instance.isShowTip && GiftBoxData.Instance.mIsLevelRushDialogShow) 
        {
			return;
		}
		// The key includes the enum name, for example ShowGiftBoxAnimBox1, so each box type takes
		// this first-show path once per saved archive.
		if (ArchiveManager.GetInt ("ShowGiftBoxAnim"+type.ToString(), 0) == 0) {
			ArchiveManager.SetInt ("ShowGiftBoxAnim"+type.ToString(), 1);
			if (type == BoxType.Box1) {
                delayTime = 0;
                // Invoke and InvokeRepeating find methods by string, so renaming
                // GiftBoxSizeChangeAnimation or DelayShowGiftBox stops these calls. Box1 pulses
                // first at 3 s and Box2 at 6 s, each then every 8 s.
                InvokeRepeating("GiftBoxSizeChangeAnimation", 3f, 8f);
			} else if (type == BoxType.Box2) {
                delayTime = isSantaGiftTime ? 0f : 1f;
                InvokeRepeating("GiftBoxSizeChangeAnimation", 6f, 8f);
			}
            Invoke("DelayShowGiftBox", delayTime);
            isTimeSpanShow = true;
			// Only the first two first-time shows ever send an event: first GIFTBOX1_SHOW, then
			// GIFTBOX2_SHOW, and none after that.
			if (string.IsNullOrEmpty (ArchiveManager.GetString (CommonDefine.GIFTBOX_SHOW_GA1))) {
				ArchiveManager.SetString (CommonDefine.GIFTBOX_SHOW_GA1, "showed");
				GaAnalyticsV4.SendGAData (GaAnalyticsV4.CATEGORY_GIFTBOX1_SHOW, GaAnalyticsV4.LABEL_LEVEL + ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL), referrer);
			} else if (string.IsNullOrEmpty (ArchiveManager.GetString (CommonDefine.GIFTBOX_SHOW_GA2))) {
				ArchiveManager.SetString (CommonDefine.GIFTBOX_SHOW_GA2, "showed");
				GaAnalyticsV4.SendGAData (GaAnalyticsV4.CATEGORY_GIFTBOX2_SHOW, GaAnalyticsV4.LABEL_LEVEL + ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL), referrer);
			}
		} else {
			// On later shows the autoplay animations are off and the box appears at once without
			// its shine. isTimeSpanShow is false, so the timer text is written on every tick.
			mGiftBox.GetComponent<Animation> ().playAutomatically=false;
			mGiftShine.GetComponent<Animation> ().playAutomatically=false;
			mTimeText.GetComponent<Animation> ().playAutomatically=false;
			transform.gameObject.SetActive (true);
			mGiftShine.SetActive (false);
			mGiftTimeObject.SetActive (true);
			mTimeText.color = Color.white;
			isTimeSpanShow = false;
			if (type == BoxType.Box1) {
				InvokeRepeating ("GiftBoxSizeChangeAnimation", 3f, 8f);
			} else if (type == BoxType.Box2) {
				InvokeRepeating ("GiftBoxSizeChangeAnimation", 6f, 8f);
			}
		}
		mBoxType = type;
		StartTimeChange ();
	}

    private void DelayShowGiftBox()
    {
        Debug.Log("DelayShowGiftBox show SetActive true");
        transform.gameObject.SetActive(true);
    }

	private void GiftBoxSizeChangeAnimation(){
		mGiftBox.GetComponent<Animation> ().Play ("GiftBoxSizeChangeAnimation");
	}

	public void DisAppearGiftBox(){
		if (transform.gameObject.activeSelf) {
			transform.gameObject.SetActive (false);
			CancelInvoke ();
		}
	}

	private void StartTimeChange(){
		if (string.IsNullOrEmpty (ArchiveManager.GetString (CommonDefine.LEVELRUSH_ENDTIME))) 
		{//若为空,创建活动截至时间
			ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, LevelRushManager.GetLevelRushEndTime());
		}
		string timeStr = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
		DateTime endTime = Convert.ToDateTime(timeStr);
		DateTime beginTime = endTime.AddHours(-LevelRushManager.LevelRushLifeCycleTime);
		TimeSpan beginTimeStamp = new TimeSpan (beginTime.Ticks);

		string nowTimeStr = CommonUtil.GetDateTime ().ToString ();
		DateTime nowTime = Convert.ToDateTime (nowTimeStr);
		TimeSpan nowTimeStamp = new TimeSpan(nowTime.Ticks);

		TimeSpan timeDifference=nowTimeStamp.Subtract (beginTimeStamp);
		TimeSpan totalSpan = new TimeSpan(LevelRushManager.LevelRushLifeCycleTime,0,0);
		// The remaining time is the total minus the elapsed time, which equals endTime minus now.
		// With a 24-hour cycle and 22 h 30 min elapsed, mTimeSpan is 1:30:00.
		mTimeSpan=totalSpan.Subtract(timeDifference);

		Debug.Log ("GiftBoxControl StartTimeChangemethod totalSpan=" + totalSpan.ToString());
		Debug.Log ("GiftBoxControl StartTimeChangemethod mTimeSpan=" + mTimeSpan.ToString());

		// Once more than the cycle length has passed since the begin time, no countdown starts and
		// the box keeps the visibility ShowGiftBox gave it.
		if (timeDifference.TotalHours<=LevelRushManager.LevelRushLifeCycleTime) 
		{
			InvokeRepeating ("TickdownChange", 0, 1f);
		} 
		else 
		{
			Debug.Log ("time has out of "+LevelRushManager.LevelRushLifeCycleTime+" hours, so do not show giftbox again");
		}
	}

	private void TickdownChange() {
		if (isTimeSpanShow)
        {
            if (GiftTimeBgAlphaControl.isShowTimeText)
            {
                // Hours come from TotalHours, so spans longer than a day don't wrap: 26 h 5 min 9
                // s shows as 26:05:09. In the first-show path the text only updates while
                // GiftTimeBgAlphaControl.isShowTimeText is true.
                mTimeText.text = Math.Floor(mTimeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + mTimeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + mTimeSpan.Seconds.ToString().PadLeft(2, '0');
            }
		} else {
			mTimeText.text = Math.Floor(mTimeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + mTimeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + mTimeSpan.Seconds.ToString().PadLeft(2, '0');
		}
		mTimeSpan=mTimeSpan.Subtract(new TimeSpan(0,0,1));

		// Stops one tick after 00:00:00 is displayed. CancelInvoke also ends the pulse animation,
		// and DisAppearGiftBox hides the object.
		if (mTimeSpan.TotalSeconds < 0) 
        {
			CancelInvoke ();
            mTimeText.text = "0:00:00";
            DisAppearGiftBox();
		}

	}

	/// <summary>
	/// Repeats StartTimeChange's computation without scheduling anything, so the counter resyncs to
	/// the clock after an unfocused period. Ticking that has already stopped is not restarted.
	/// </summary>
	private void ChangeTimeSpan(){
		if (string.IsNullOrEmpty (ArchiveManager.GetString (CommonDefine.LEVELRUSH_ENDTIME))) 
		{//若为空,创建活动截至时间
			ArchiveManager.SetString(CommonDefine.LEVELRUSH_ENDTIME, LevelRushManager.GetLevelRushEndTime());
		}
		string timeStr = ArchiveManager.GetString(CommonDefine.LEVELRUSH_ENDTIME);
		DateTime endTime = Convert.ToDateTime(timeStr);
		DateTime beginTime = endTime.AddHours(-LevelRushManager.LevelRushLifeCycleTime);
		TimeSpan beginTimeStamp = new TimeSpan (beginTime.Ticks);

		string nowTimeStr = CommonUtil.GetDateTime ().ToString ();
		DateTime nowTime = Convert.ToDateTime (nowTimeStr);
		TimeSpan nowTimeStamp = new TimeSpan(nowTime.Ticks);

		TimeSpan timeDifference=nowTimeStamp.Subtract (beginTimeStamp);
		int totalHour = LevelRushManager.LevelRushLifeCycleTime;
		TimeSpan totalSpan = new TimeSpan(totalHour,0,0);
		mTimeSpan=totalSpan.Subtract(timeDifference);
	}

    void OnApplicationFocus(bool focusStatus)
    {
        ChangeTimeSpan();
    }

	public void OnDestroy() {
		CancelInvoke ();
	}
}
