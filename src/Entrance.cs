/*
 * Base class for map entrance icons whose visibility follows a time rule. The rule is a fixed time
 * window (TimeLeft), a cooldown measured from the last time the icon was shown (CoolDown), or
 * always visible (ShowTimes, Infinite). Subclasses set the rule through the chained Set methods
 * and then call Build. Build computes visibility and reports it to EntranceIconControl, which
 * moves the icon between its lists. Update rechecks the subclass's CanShow every tenth frame and
 * refreshes the countdown text. Times are millisecond timestamps from CommonUtil.GetTimeStamps,
 * and the last show time is stored per category key through ArchiveManager.
 */
using System;
using ZalvoRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class Entrance : MonoBehaviour
{
    [HideInInspector] public RuleType mRuleType;
    [HideInInspector] public ShowRuleType mShowType;

    public GameObject NewGameObject;
    public GameObject targetObj;

    public Button button;
    public Text mCountdownText;

    public Button.ButtonClickedEvent closeDel;

    /// <summary>
    /// mStartTime and mEndTime bound the TimeLeft window, and mCoolDonwPeriod is the CoolDown
    /// length. All three use milliseconds, the same unit as CommonUtil.GetTimeStamps.
    /// </summary>
    private long mStartTime;
    private long mEndTime;
    private long mCoolDonwPeriod;
    private bool mIsNew;

    private string defaultStr;
    /// <summary>
    /// Frame counter that cycles from 0 to 9, so CanShow is evaluated only once every ten frames.
    /// </summary>
    private int UpdateIndex;

    #region

    private bool mVisiable = true;

    private bool mIsLock = true;

    //剩余时间
    public TimeSpan mTimeSpan = TimeSpan.Zero;

    //判断是否显示图标的数据
    private bool canShow = true;

    public abstract string GetCategory_Key();
    public abstract bool CanShow();

    /// <summary>
    /// Persisted time of the last Show call, keyed by GetCategory_Key. Icons that return the same
    /// key share one stored value.
    /// </summary>
    private long lastShowTime
    {
        get
        {
            return ArchiveManager.GetTimeByStamps(GetCategory_Key() + "_Entrance_key_last_show_promotion");
        }
        set { ArchiveManager.SetTime(GetCategory_Key() + "_Entrance_key_last_show_promotion", value); }
    }

    #endregion

    #region context

    public void Awake()
    {
        if (mCountdownText != null)
        {
            // Keeps the designer-set text so it can be restored when the rule has no countdown.
            defaultStr = mCountdownText.text;
        }

        // Lets OnClick invoke closeDel even when none was assigned in the Inspector.
        if (closeDel == null)
        {
            closeDel = new Button.ButtonClickedEvent();
        }
        this.button.onClick.AddListener(this.OnClick);
    }

    #region 

    //还剩余的时间
    public TimeSpan GetAviliableTimeLast()
    {

        // Stays 0 before the start time is reached, giving a zero span that IsAviliablePeriod
        // treats as unavailable.
        long ticks = 0;

        long now = CommonUtil.GetTimeStamps();

        if (now >= mStartTime)
        {
            if (mRuleType.Equals(RuleType.TimeLeft))
            {
                ticks = mEndTime - now;
            }
            else if (mRuleType.Equals(RuleType.CoolDown))
            {
                // Remaining cooldown. Example: last shown at T with a 1,800,000 ms period and now
                // at T + 600,000 gives 1,200,000 ms left, which is 20 minutes.
                ticks = lastShowTime + mCoolDonwPeriod - CommonUtil.GetTimeStamps();
            }
            else
            {
                ticks = long.MaxValue;
            }
        }

        // Timestamps are milliseconds and a TimeSpan tick is 100 ns, so multiplying by 10,000
        // converts them. For example, 90,000 ms becomes 900,000,000 ticks, or 90 seconds.
        return TimeSpan.FromTicks(ticks * 10000L);
    }

    protected virtual void Update()
    {
        if (mCountdownText != null)
        {
            if (mRuleType.Equals(RuleType.CoolDown) || mRuleType.Equals(RuleType.TimeLeft))
            {
                CommonUtil.SetActiveSafe(mCountdownText.gameObject, true);
                UpdateTimeText();
            }
            else
            {
                CommonUtil.SetActiveSafe(mCountdownText.gameObject, false);
                mCountdownText.text = defaultStr;
            }
        }
        // Runs on the first frame and then every tenth. The result both toggles this object and
        // moves it between EntranceIconControl's lists, which needs that control's _instance to
        // exist.
        if (UpdateIndex == 0)
        {


            canShow = CanShow();
            CommonUtil.SetActiveSafe(gameObject, canShow);

            EntranceIconControl._instance.SetEntranceActiveSafe(this, canShow);
        }

        UpdateIndex++;
        if (UpdateIndex % 10 == 0)
        {
            UpdateIndex = 0;
        }
    }
    #endregion


    //图标是否过了cooldInTime
    public bool IsCooldown()
    {
        long now = CommonUtil.GetTimeStamps();
        // True once the stored last show time plus the cooldown period has passed.
        return now > lastShowTime + mCoolDonwPeriod;
    }

    public bool isShown()
    {
        return false;
    }

    public TimeSpan GetLastShowTime()
    {
        return TimeSpan.FromTicks(lastShowTime * 10000L);
    }
    #endregion;

    #region Set attribute

    //设置图标展示的时间区间
    public Entrance SetAvaliableTime(long startTime, long endTime)
    {
        this.mStartTime = startTime;
        this.mEndTime = endTime;
        return this;
    }

    //设置图标是否是new样式
    public Entrance SetIsNew(bool isNew = false)
    {
        this.mIsNew = isNew;
        return this;
    }

    public Entrance SetIsLock(bool isLock = false)
    {
        this.mIsLock = isLock;
        return this;
    }

    //设置cool down的时间
    public Entrance SetCooldownPeriod(long coolDonwPeriod)
    {
        this.mCoolDonwPeriod = coolDonwPeriod;
        return this;
    }

    public Entrance SetType(RuleType ruleType = RuleType.TimeLeft)
    {
        this.mRuleType = ruleType;
        return this;
    }

    public Entrance SetVisiable(bool visiable)
    {
        this.mVisiable = visiable;
        return this;
    }

    public TimeSpan GetCooldownPeriod()
    {
        return TimeSpan.MinValue;
    }

    //是否能显示,=剩余的持续时间>0在可显示的时间段内
    public bool IsAviliablePeriod()
    {
        // Same rule as Build: the timed types need positive remaining time, ShowTimes and Infinite
        // are always available, and any other rule type is unavailable.
        bool flag = false;
        switch (mRuleType)
        {
            case RuleType.TimeLeft:
            case RuleType.CoolDown:
                flag = this.GetAviliableTimeLast().Ticks > 0;
                break;
            case RuleType.ShowTimes:
            case RuleType.Infinite:
                flag = true;
                break;
            default:
                break;
        }
        return flag;
    }

    public static TimeSpan GetTimeLast(long endTime)
    {
        long now = CommonUtil.GetTimeStamps();

        //剩余的时间
        long ff = (endTime - now) * 10000L;
        return TimeSpan.FromTicks(ff);
    }
    public static bool IsAviliablePeriod(long startTime, long endTime)
    {
        long now = CommonUtil.GetTimeStamps();
        // The start check is strict here (now must be after startTime), whereas
        // GetAviliableTimeLast also accepts now equal to mStartTime.
        if (now > startTime)
        {
            //判断是否有剩余时间
            if (GetTimeLast(endTime).TotalSeconds > 0)
            {
                return true;
            }
        }
        return false;
    }

    /**
     * 更新倒计时文本
     * */
    public void UpdateTimeText()
    {
        if (this.mCountdownText == null)
        {
            return;
        }

        TimeSpan mTime = TimeSpan.MinValue;
        if (mRuleType.Equals(RuleType.TimeLeft))
        {
            mTime = GetAviliableTimeLast();
        }
        else if (mRuleType.Equals(RuleType.CoolDown))
        {
            mTime = GetCooldownPeriod();
        }

        // Skips rewriting the text while the displayed span is still positive and within one
        // second of the new value, so the label changes about once per second. For CoolDown, mTime
        // is TimeSpan.MinValue, so this check never matches and the text is recomputed every
        // frame.
        if (Math.Abs(mTimeSpan.TotalSeconds - mTime.TotalSeconds) < 1 && mTimeSpan.TotalSeconds > 0)
        {
            return;
        }

        // The displayed span always comes from GetAviliableTimeLast, whichever of the two rule
        // types is set.
        mTimeSpan = GetAviliableTimeLast();

        // Three days or more shows a localized whole-day count, so 4.6 days reads 4. Below that,
        // the hours field shows total hours, so 2 days 5 h 3 min 7 s reads 53:03:07. A span at or
        // below zero hides the icon.
        if (mTimeSpan.TotalDays >= 3)
        {
            mCountdownText.text = string.Format(LanguageUtils.Get("Tims_DaysLeft"), (int)mTimeSpan.TotalDays);
        }
        else if (mTimeSpan.TotalSeconds > 0)
        {
            mCountdownText.text = string.Format("{0}:{1}:{2}", ((int)mTimeSpan.TotalHours).ToString().PadLeft(2, '0'), mTimeSpan.Minutes.ToString().PadLeft(2, '0'), mTimeSpan.Seconds.ToString().PadLeft(2, '0'));
        }
        else
        {
            Hide();
        }
    }


    #endregion

    //图标初始化
    public void Build()
    {
        bool flag = false;
        switch (mRuleType)
        {
            case RuleType.TimeLeft:
            case RuleType.CoolDown:
                flag = this.GetAviliableTimeLast().Ticks > 0;
                break;
            case RuleType.ShowTimes:
            case RuleType.Infinite:
                flag = true;
                break;
            default:
                break;
        }
        // Uses Unity's overloaded comparison, which is false once the component has been
        // destroyed.
        if (this != null)
        {
            CommonUtil.SetActiveSafe(gameObject, flag);
            EntranceIconControl._instance.SetEntranceActiveSafe(this, flag);
        }
    }

    public void Show()
    {
        // Restarts the CoolDown rule, because remaining cooldown is measured from this stored
        // time.
        lastShowTime = CommonUtil.GetTimeStamps();
        CommonUtil.SetActiveSafe(targetObj, true);
    }

    public virtual void Hide()
    {
        EntranceIconControl._instance.SetEntranceActiveSafe(this, false);
    }

    private void OnClick()
    {
        ZalvoRo.SoundControl.Instance.PlayButtonClick();

        // closeDel runs on every click, before the availability check.
        if (closeDel != null)
        {
            closeDel.Invoke();
        }

        if (this.IsAviliablePeriod())
        {
            Show();
        }
    }
}
