/*
 * Drives the daily spinner button: from saved click and ad-reward records it decides whether the
 * spinner is locked, free or cooling down, shows that state, and opens the spinner dialog.
 * UpdateStatus sets the static mode and the remaining time mTimeSpan, and in countdown mode starts
 * TickDown once a second, which recomputes the remaining time from the saved click until it drops
 * below zero and the mode turns Free. Update forces Locked while the highest passed level is under
 * the start level. Closing the dialog reruns UpdateStatus and then fires a one-shot callback.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalvoRo;
using I2.Loc;
using System;
public class DailySpinnerButton : MonoBehaviour {
    public enum DailySpinnerButtonMode { Locked,Countdown, Free, None }
    public Text mCountdownText;
    public GameObject dailySpinnerPrefab;
    public GameObject effects;
    public Image buttonImage;
    public Sprite normalSprite;
    public Sprite disclickedSprite;
    Localize textLoc;
    ControlFontSize textSize;
    GameObject dailySpinner;
    VoidDelegate closeDel;
    /// <summary>
    /// Static, so every instance reads and writes the same mode; Free is the only mode that makes
    /// the button clickable.
    /// </summary>
    public static DailySpinnerButtonMode mCurrentMode = DailySpinnerButtonMode.Locked;
    public static TimeSpan mTimeSpan;

    private string previousTimeString;
    private string LastAdRewardSpinnerTime;
    private string currentTimeString;

    private DateTime currentDateTime;
    private TimeSpan currentTimeSpan;
    private DateTime previousDateTime;
    private TimeSpan previousTimeSpan;
    private TimeSpan timeSpanDiff;

    private bool mClickable = true;

    /// <summary>
    /// Full cooldown in hours; the time elapsed since the last click is subtracted from it to get
    /// the time remaining.
    /// </summary>
    private TimeSpan totalSpan = new TimeSpan(CommonDefine.DIALLYSPIN_CD_HOUR,0,0);
    void Awake()
    {
        textLoc = mCountdownText.GetComponent<Localize>();
        textSize = mCountdownText.GetComponent<ControlFontSize>();
    }
	// Use this for initialization
	void Start () {
        UpdateStatus();
	}

    public void UpdateStatus()
    {
        // Stops any running countdown first so repeated calls never stack several once-a-second
        // timers.
        CancelInvoke("TickDown");
        previousTimeString = ArchiveManager.GetString("LastClickDailySpinnerTime");
        string term = "Free";
        if (string.IsNullOrEmpty(previousTimeString))
        {
            if (GameInfoManager.CreateInstance().highestPassedLevel >= CommonDefine.DIALLYSPIN_START_LEVEL)
            {
                mCurrentMode = DailySpinnerButtonMode.Free;
            }
            else
            {
                term = "LOCKED";
                mCurrentMode = DailySpinnerButtonMode.Locked;
            }
            

        }
        else//上次点击时间有记录
        {
            LastAdRewardSpinnerTime = ArchiveManager.GetString("LastAdRewardSpinnerTime");
            // Round-trips the current time through its default string form, which keeps whole
            // seconds and drops any fraction.
            string current = CommonUtil.GetDateTime().ToString();
            DateTime currentTime = Convert.ToDateTime(current);

            // The stored ad-reward date is compared as a short-date string, so it only matches a
            // value saved in that same form for today.
            if (string.Equals(LastAdRewardSpinnerTime, currentTime.ToShortDateString()))
            {//今天是被奖励的一天
                if (string.Equals(ArchiveManager.GetString("isAdRewardSpinnerUse"), "1"))
                {//奖励转盘被使用
                    Debug.Log("今天已经奖励转过一次");

                    // Elapsed time is the difference of the two tick counts; e.g. with an 8-hour
                    // cooldown and a click 3 hours ago, mTimeSpan is 5 hours and the mode is
                    // Countdown.
                    TimeSpan _timeSpanDiff = new TimeSpan(currentTime.Ticks);
                    DateTime time = Convert.ToDateTime(previousTimeString);
                    TimeSpan time1 = new TimeSpan(time.Ticks);
                    TimeSpan _timeSpanDiff1 = _timeSpanDiff.Subtract(time1);
                    mTimeSpan = new TimeSpan(CommonDefine.DIALLYSPIN_CD_HOUR, 0, 0).Subtract(_timeSpanDiff1);

                    Debug.Log("1 timeSpanDiff.Hours:" + _timeSpanDiff1.Hours + ":" + _timeSpanDiff1.Minutes + ":" + _timeSpanDiff1.Seconds);
                    if (_timeSpanDiff1.Hours > CommonDefine.DIALLYSPIN_CD_HOUR)
                    {
                        mCurrentMode = DailySpinnerButtonMode.Free;
                    }
                    else
                    {
                        mCurrentMode = DailySpinnerButtonMode.Countdown;
                    }
                }
                else
                {//悲剧了，今天被奖励转盘了，但是没用
                    Debug.Log("奖励，但是未用");
                    
                    mCurrentMode = DailySpinnerButtonMode.Free;
                }

            }
            else//新的一天
            {
                TimeSpan currTimeSpan = new TimeSpan(currentTime.Ticks);
                DateTime prevTime = Convert.ToDateTime(previousTimeString);
                TimeSpan prevTimeSpan = new TimeSpan(prevTime.Ticks);
                TimeSpan _timeSpanDiff = currTimeSpan.Subtract(prevTimeSpan);
                mTimeSpan = new TimeSpan(CommonDefine.DIALLYSPIN_CD_HOUR, 0, 0).Subtract(_timeSpanDiff);

                // Once elapsed time passes the cooldown, mTimeSpan and its components go negative,
                // which selects Free; e.g. an 8-hour cooldown with 9 hours elapsed gives -1:00:00.
                if (_timeSpanDiff.Hours > CommonDefine.DIALLYSPIN_CD_HOUR ||mTimeSpan.Hours < 0|| mTimeSpan.Minutes<0||mTimeSpan.Seconds<0)//转盘
                {
                    mCurrentMode = DailySpinnerButtonMode.Free;
                }
                else
                {
                    mCurrentMode = DailySpinnerButtonMode.Countdown;
                }
            }
        }
        if (mCurrentMode == DailySpinnerButtonMode.Countdown)
        {
            // Countdown shows the same localized term; TickDown is run at once and then every
            // second.
            term = "Free";
            InvokeRepeating("TickDown", 0, 1f);
        }

        SetTextTerm(term);
        Debug.Log("Start DailySpinnerButton.mCurrentMode:" + mCurrentMode);
    }

    void Update()
    {
        // Checked every frame so the button relocks whenever the highest passed level is below the
        // start level; the text is only rewritten on the change into Locked.
        if (GameInfoManager.CreateInstance().highestPassedLevel < CommonDefine.DIALLYSPIN_START_LEVEL)
        {
            if (mCurrentMode.Equals(DailySpinnerButtonMode.Locked) == false)
            {
                mCurrentMode = DailySpinnerButtonMode.Locked;
                SetTextTerm("LOCKED");
                // Font size is applied again even if SetTextTerm found the term unchanged and
                // skipped it.
                textSize.SetFontSize();
            }
        }
    }

    //reset 用的，其他不要再用
    public void SetText(string str)
    {
        // Turns off localization and its font sizing so the raw string is not replaced by the
        // Localize term.
        if (textLoc.enabled)
        {
            textLoc.enabled = false;
            textSize.enabled = false;
        }
        mCountdownText.text = str;

        UpdateClickableStatus(mCurrentMode.Equals(DailySpinnerButtonMode.Free));
    }

    public void SetTextTerm(string term)
    {
        // Re-enables localization if SetText turned it off; term and font size are only reapplied
        // when the term changes.
        if (textLoc.enabled == false)
        {
            textLoc.enabled = true;
            textSize.enabled = true;
        }
        if (textLoc.Term.Equals(term) == false)
        {
            textLoc.Term = term;
            textSize.SetFontSize();
        }

        UpdateClickableStatus(mCurrentMode.Equals(DailySpinnerButtonMode.Free));
    }

    void UpdateClickableStatus(bool clickable)
    {
        // mClickable starts true, so a first call with true leaves the sprite and effects as set
        // in the scene; later calls act only on a change.
        if (mClickable != clickable)
        {
            mClickable = clickable;
            buttonImage.sprite = clickable ? normalSprite : disclickedSprite;
            CommonUtil.SetActiveSafe(effects, clickable);
        }
    }

    void UpdataTimeSpan()
    {
        previousTimeString = ArchiveManager.GetString("LastClickDailySpinnerTime");
        if (!string.IsNullOrEmpty(previousTimeString))//today clicked
        {
            currentTimeString = CommonUtil.GetDateTime().ToString();
            currentDateTime = Convert.ToDateTime(currentTimeString);
            // LastAdRewardSpinnerTime holds the value UpdateStatus last read; when it equals the
            // current time string but the ad spin is unused, mTimeSpan is left unchanged.
            if (string.Equals(LastAdRewardSpinnerTime, currentTimeString))
            {//今天是被奖励的一天
                if (string.Equals(ArchiveManager.GetString("isAdRewardSpinnerUse"), "1"))
                {//奖励转盘被使用
                    currentTimeSpan = new TimeSpan(currentDateTime.Ticks);
                    previousDateTime = Convert.ToDateTime(previousTimeString);
                    previousTimeSpan = new TimeSpan(previousDateTime.Ticks);
                    timeSpanDiff = currentTimeSpan.Subtract(previousTimeSpan);
                    mTimeSpan = totalSpan.Subtract(timeSpanDiff);
                }
            }
            else
            {
                currentTimeSpan = new TimeSpan(currentDateTime.Ticks);
                previousDateTime = Convert.ToDateTime(previousTimeString);
                previousTimeSpan = new TimeSpan(previousDateTime.Ticks);
                timeSpanDiff = currentTimeSpan.Subtract(previousTimeSpan);
                mTimeSpan = totalSpan.Subtract(timeSpanDiff);
            }
        }
    }

    void TickDown()
    {
        if (mCurrentMode == DailySpinnerButtonMode.Locked)
        {
            // The parameterless CancelInvoke stops every invoked method on this component, not
            // only TickDown.
            CancelInvoke();
            return;
        }
        UpdataTimeSpan();
        ArchiveManager.SetString("LastRecordCountdownTime",CommonUtil.GetDateTime().ToString());
        // One second is taken off after the recompute, so the remaining time is the cooldown minus
        // elapsed time minus one second.
        mTimeSpan = mTimeSpan.Subtract(new TimeSpan(0,0,1));

        if (mTimeSpan.TotalSeconds < 0)
        {
            CancelInvoke();
            mCurrentMode = DailySpinnerButtonMode.Free;
            SetTextTerm("Free");
        }
        else
        {
            SetTextTerm("Free");
            mCurrentMode = DailySpinnerButtonMode.Countdown;

        }
    }

    public void DailySpinnerButtonOnClick()
    {
        SoundControl.Instance.PlayButtonClick();
		EventItemUtil.GetInstance ().SaveEventItemToLocal ("7", "", "", "", "", "", "", -1);
        if (dailySpinner == null)
        {
            dailySpinner = Instantiate(dailySpinnerPrefab) as GameObject;
        }
        RewardControl dailySpinnerControl = dailySpinner.GetComponent<RewardControl>();
        dailySpinnerControl.RegisterCloseDelegate(OnDailySpinnerClosed);
        DialogUIManager.Instance.ShowDialogUI(dailySpinnerControl, DialogUIManager.ShowType.Append);
    }

    public void DailySpinnerAutoOpen(VoidDelegate voidDel)
    {
        // The stored callback runs once after the spinner closes and is then cleared by
        // OnDailySpinnerClosed.
        closeDel = voidDel;
        if (dailySpinner == null)
        {
            dailySpinner = Instantiate(dailySpinnerPrefab) as GameObject;
			// Here the close handler is registered only when the spinner is first created, while a
			// click registers it every time.
			dailySpinner.GetComponent<RewardControl>().RegisterCloseDelegate(OnDailySpinnerClosed);
        }
        DialogUIManager.Instance.ShowDialogUI(dailySpinner.GetComponent<RewardControl>(), DialogUIManager.ShowType.Append);
    }

    public void OnDailySpinnerClosed()
    {
        UpdateStatus();
        if(closeDel != null)
        {
            closeDel();
            closeDel = null;
        }
    }
}
