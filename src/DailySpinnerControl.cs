/*
 * Drives a daily prize wheel whose screen state is chosen when the object is enabled, from
 * DailySpinnerButton.mCurrentMode: Free starts a spin, Locked only masks the wheel, and Countdown
 * shows the time left and may offer an ad-rewarded bonus spin. Update turns the wheel through
 * UpdateAngel, which speeds it along mAnimationCarve for TOTALTIME seconds and coasts it down once
 * StopButtonControl.mStopButtonClicked is set. When that coast ends, ExecuteStopAction maps the
 * final angle to a RewardControl.RewardMode and passes ClaimCallback to mRewardControl.ShowReward.
 * ClaimCallback saves the claim time, switches to Countdown and starts TickDown once a second.
 * State is shared through static flags here, on StopButtonControl and on DailySpinnerButton, and
 * through ArchiveManager keys holding the last claim and ad-reward dates.
 */
using UnityEngine;
using UnityEngine.UI;

using ZalvoRo;

using System;
using DG.Tweening;

public class DailySpinnerControl : MonoBehaviour
{
    [SerializeField]
    public AnimationCurve mAnimationCarve;

    /// <summary>
    /// Lets Update call ExecuteStopAction only once per spin; SpinWheelValueReset clears it for the
    /// next spin.
    /// </summary>
    private bool isExecuteStop         = false;
    private bool isExecuteStopCommand  = false;

    private int randomTime;

    private AdButtonControl mAdButtonControl;

    /// <summary>
    /// Update turns the wheel only while this is false. OnEnable and ExecuteStopAction set it, and
    /// ExecuteSpinWheel clears it.
    /// </summary>
    public static bool isStop = false;
    public Collider2D mCollider;
    public Sprite mSotpButtonPressedSprite;
    public Sprite mStopButtonDefaultSprite;

    public RewardControl mRewardControl;

    public Text mLockTips;

    public Text mNextSpinTime;
    public GameObject mNextSpinObject;

    public GameObject mStop_text;
    public GameObject mStop_rotate;

    public GameObject mStopButton;

    public GameObject mSpinnerMask;

    public GameObject mSpinnerBg;
    public GameObject mDailySpinnerLight;

    public GameObject mCloseButton;

	public GameObject mAdSpinButton;

    /// <summary>
    /// Full wait between regular spins. UpdataTimeSpan subtracts the time elapsed since the last
    /// saved claim from it.
    /// </summary>
    private TimeSpan totalSpan = new TimeSpan(CommonDefine.DIALLYSPIN_CD_HOUR, 0, 0);

    /// <summary>
    /// Captured in Awake so that every OnEnable can put the collider back in its starting pose.
    /// </summary>
    private Vector3 initPostion;
    private Vector3 initAngel;

    // Spin total time
    private const float TOTALTIME      = 2.0f;
    /// <summary>
    /// Base degrees turned per frame at a curve value of 1, before MakeNoise adds a random offset.
    /// </summary>
    private const float TOTALSPEED     = 4.0f;
    /// <summary>
    /// Base rate at which time runs back down after the stop click; smaller values give a longer
    /// coast.
    /// </summary>
    private const float DECELERATESCALE = 0.4f;

    private float currentSpeed             = TOTALSPEED;
    private float currentDeceleratescale   = DECELERATESCALE;

    /// <summary>
    /// Current spinner spin time of total.
    /// </summary>
    private float time = 0.0f;

    /// <summary>
    /// Set false when a regular spin starts (Free mode, TickDown expiry) and true once
    /// ClaimCallback has saved the claim time.
    /// </summary>
    private bool isSetTime = false;

    void Awake()
    {
        initPostion  = mCollider.transform.localPosition;
        initAngel    = mCollider.transform.eulerAngles;
    }

    void OnDisable()
    {
        // Restores the 50 Hz physics step that OnEnable shortened.
        Time.fixedDeltaTime = 1.0f / 50.0f;
    }

    void OnEnable()
    {
        transform.eulerAngles = new Vector3(0, 0, 22.5f);
        // Gives two physics steps per target frame; for example, a target of 60 fps gives 1 / 60 /
        // 2 ≈ 0.0083 s.
        Time.fixedDeltaTime = 1.0f / Application.targetFrameRate / 2;
        // Init param.
        MakeNoise();
        // The collider stays off in the Locked and Countdown modes; SpinWheelValueReset turns it
        // on when a spin starts.
        mCollider.enabled = false;

        mCollider.transform.localPosition = initPostion;
        mCollider.transform.eulerAngles   = initAngel;

        // Keeps the wheel still; in this method only the Free branch releases it, through
        // ExecuteSpinWheel.
        isStop = true;

        mStopButton.transform.DOScale(0.48f, 0f);
        mStopButton.GetComponent<SpriteRenderer>().sprite = mSotpButtonPressedSprite;

        if(DailySpinnerButton.mCurrentMode == DailySpinnerButton.DailySpinnerButtonMode.Free)
        {
            //free
            mLockTips.gameObject.SetActive(false);

            mNextSpinObject.SetActive(false);

            mStop_rotate.SetActive(false);
            mStop_text.SetActive(true);

            mSpinnerMask.SetActive(false);

            isSetTime = false;
            ExecuteSpinWheel();
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show, GaAnalyticsV4.ACTION_Free, string.Empty);
        }
        else if(DailySpinnerButton.mCurrentMode == DailySpinnerButton.DailySpinnerButtonMode.Locked)
        {
            //locked
            mNextSpinObject.SetActive(false);
            mSpinnerMask.SetActive(true);

            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show,GaAnalyticsV4.ACTION_Locked, string.Empty);
        }
        else if(DailySpinnerButton.mCurrentMode == DailySpinnerButton.DailySpinnerButtonMode.Countdown)
        {
            //countdown
            mLockTips.gameObject.SetActive(false);

            mStopButton.GetComponent<SpriteRenderer>().sprite = mSotpButtonPressedSprite;

            mStop_rotate.SetActive(false);
            mStop_text.SetActive(false);

            mSpinnerMask.SetActive(true);

            // Only the Hours, Minutes and Seconds parts are used, so 3 h 5 min 9 s reads 03:05:09,
            // and whole days are not shown.
            mNextSpinTime.text = DailySpinnerButton.mTimeSpan.Hours.ToString().PadLeft(2, '0') + ":" + DailySpinnerButton.mTimeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + DailySpinnerButton.mTimeSpan.Seconds.ToString().PadLeft(2, '0');
            // Runs at once and then every second, until TickDown cancels itself when the span runs
            // out or ExecuteStopAction cancels it.
            InvokeRepeating("TickDown", 0f, 1f);

            string mLastAdRewardTime = ArchiveManager.GetString("LastAdRewardSpinnerTime");

			// The date matches only after AdRewardVideoFinishedCallback has recorded today. The
			// isAdRewardSpinnerUse flag then decides whether the bonus offer is withdrawn.
			if (mLastAdRewardTime == CommonUtil.GetDateTime().ToShortDateString()) {

				//已经奖励转过            
                if(ArchiveManager.GetString("isAdRewardSpinnerUse") == "1") {
					Debug.Log("今天已经奖励转过一次");
					GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show, GaAnalyticsV4.ACTION_Time_left, string.Empty);
				} else {
					Debug.Log("奖励，但是未用");
					//检查广告是否可以显示
					GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REQUEST_DAILYSPINNER, null);
					if (QMonoSingleton<AdManager>.Instance().IsRewardVideoReady()){
						GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_FILLED_DAILYSPINNER, null);
                        mAdSpinButton.SetActive(true);
						Button[] mAdSpinButton_child = mAdSpinButton.GetComponentsInChildren<Button>();
						if(mAdSpinButton_child!=null && mAdSpinButton_child.Length > 0)
						{
							// Hooks the bonus spin to the first child Button, so that a finished
							// video runs AdRewardVideoFinishedCallback.
							mAdButtonControl = mAdSpinButton_child[0].GetComponent<AdButtonControl>();
							mAdButtonControl.AdRewardVideoFinishedCallback(AdRewardVideoFinishedCallback);
						}
						GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show, GaAnalyticsV4.ACTION_Video_spin, string.Empty);
					} else {
						GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show, GaAnalyticsV4.ACTION_Time_left, string.Empty);
					}
                }

            } else {

                //检查广告是否可以显示
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REQUEST_DAILYSPINNER, null);
                if (QMonoSingleton<AdManager>.Instance().IsRewardVideoReady()){
                    mAdSpinButton.SetActive(true);
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_FILLED_DAILYSPINNER, null);
					Button[] mAdSpinButton_child = mAdSpinButton.GetComponentsInChildren<Button>();
					if (mAdSpinButton_child != null && mAdSpinButton_child.Length > 0) {
						mAdSpinButton_child[0].GetComponent<AdButtonControl>().AdRewardVideoFinishedCallback(AdRewardVideoFinishedCallback);
					}
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show, GaAnalyticsV4.ACTION_Video_spin, string.Empty);
                } else {
                    GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show, GaAnalyticsV4.ACTION_Time_left, string.Empty);
                }

            }

        }
    }

    /// <summary>
    /// Recomputes DailySpinnerButton.mTimeSpan from the saved claim time. It does nothing if no
    /// claim has been saved yet.
    /// </summary>
    private void  UpdataTimeSpan()
    {
        string LastClickTimePref = ArchiveManager.GetString("LastClickDailySpinnerTime");
		string mLastAdRewardTime = ArchiveManager.GetString("LastAdRewardSpinnerTime");

        if(!String.IsNullOrEmpty(LastClickTimePref))
        {
            DateTime currentTime = CommonUtil.GetDateTime();
			// While today's ad reward is recorded and its flag is not "1", the span is left alone,
			// and TickDown keeps lowering it by one second per call.
			if (mLastAdRewardTime == currentTime.ToShortDateString() && ArchiveManager.GetString("isAdRewardSpinnerUse") != "1") {
				return;
			}

			// Both instants become tick counts, so their difference is the time since the claim.
			// For example, with a wait of H hours and 5 h elapsed, H−5 h remain.
			TimeSpan currentTimeSpan = new TimeSpan(currentTime.Ticks);

			// Parses the string that ClaimCallback saved with DateTime.ToString().
			DateTime LastClick = Convert.ToDateTime(LastClickTimePref);
            TimeSpan LastClickTimeSpan = new TimeSpan(LastClick.Ticks);

            TimeSpan consumeTimeSpan = currentTimeSpan.Subtract(LastClickTimeSpan);

            DailySpinnerButton.mTimeSpan = totalSpan.Subtract(consumeTimeSpan);
        }
        
    }

    void Update()
    {
        if (!isStop)
        {
            UpdateAngel();
            // time falls below zero only while coasting after the stop click. It is clamped to
            // zero, and with isExecuteStop the stop runs a single time.
            if(time<0)
            {
                time = 0;
                if(StopButtonControl.mStopButtonClicked)
                {
                    if (isExecuteStop == false)
                    {
                        isExecuteStop = true;
                        ExecuteStopAction();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Make Noise.
    /// </summary>
    private void MakeNoise()
    {
        // Randomises each spin: the speed ends up between 3 and 6, and the coast rate between 0.2
        // and 0.45.
        currentSpeed = TOTALSPEED + UnityEngine.Random.Range(-1f, 2f);
        currentDeceleratescale = DECELERATESCALE + UnityEngine.Random.Range(-0.2f, 0.05f);
    }

    /// <summary>
    /// Updates the spinner spin time.
    /// </summary>
    private void UpdateAngel()
    {
        // scale is read before time changes, so each frame uses the previous frame's time.
        float scale = time / TOTALTIME;
        if (StopButtonControl.mStopButtonClicked)
        {
            // time runs back from where it stood, so the curve is read backwards. For example,
            // from 2.0 at a rate of 0.4, it takes 5 s to drop below zero.
            time -= Time.deltaTime * currentDeceleratescale;
        }
        else
        {
            if (scale < 1)
            {
                time += Time.deltaTime;
            }
            else
            {
                scale = 1;
                // The ease to 0.5 and the sprite change run only on the first frame past
                // TOTALTIME, because enable is set true straight after.
                if(!StopButtonControl.enable)
                {
                    mStopButton.transform.DOScale(0.5f, 0.2f).SetEase(Ease.InSine).OnComplete
                    (() =>
                        {
                            if(!mStopButton.GetComponent<SpriteRenderer>().sprite.Equals(mStopButtonDefaultSprite))
                            {
                                mStopButton.GetComponent<SpriteRenderer>().sprite = mStopButtonDefaultSprite;
                            }
                        }
                    );
                }
                StopButtonControl.enable = true;
            }
        }

        // scale is capped at 1 so that the curve is never read past its end. For example, speed 4
        // and a curve value of 0.5 give −2 degrees this frame.
        float angel = -currentSpeed * mAnimationCarve.Evaluate(scale > 1 ? 1 : scale);
        transform.eulerAngles = new Vector3(0, 0, angel + transform.eulerAngles.z);
    }

    private void TickDown()
    {
        // The span is recomputed from the saved claim time before it is shown, so the display
        // follows the real clock rather than only the number of calls.
        UpdataTimeSpan();
        mNextSpinTime.text = DailySpinnerButton.mTimeSpan.Hours.ToString().PadLeft(2, '0') + ":" + DailySpinnerButton.mTimeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + DailySpinnerButton.mTimeSpan.Seconds.ToString().PadLeft(2, '0');
        // The label shows the value from before this decrement. A negative result means the wait
        // is over.
        DailySpinnerButton.mTimeSpan = DailySpinnerButton.mTimeSpan.Subtract(new TimeSpan(0, 0, 1));
        if (DailySpinnerButton.mTimeSpan.TotalSeconds < 0)
        {
            CancelInvoke("TickDown");
            mLockTips.gameObject.SetActive(false);
            mNextSpinObject.SetActive(false);

            mStop_rotate.SetActive(false);
            
            mSpinnerMask.SetActive(false);

            // The spin state is reset and the wheel released for a new regular spin.
            isSetTime = false;
            ExecuteSpinWheel();
            //临时代码切换转盘的状态
            DailySpinnerButton.mCurrentMode = DailySpinnerButton.DailySpinnerButtonMode.Free;

        }
    }

    private void ExecuteSpinWheel()
    {
        SpinWheelValueReset();
        isStop = false;
    }

    public void OnCloseClicked()
    {
        mRewardControl.OnCloseClicked();

        
    }

    private void ExecuteStopAction()
    {
		//stop.
		isStop = true;

        Debug.Log("transform.eulerAngles.z:" + transform.eulerAngles.z);

        // A countdown that is still repeating stops here, so TickDown cannot switch the mode while
        // the reward is shown.
        CancelInvoke("TickDown");

		float tempAngel = transform.eulerAngles.z;

		int mMaxRewardCount = Enum.GetNames(typeof(RewardControl.RewardMode)).Length;
		// The 0–360 z angle is split into equal sectors, one per RewardMode name. With 8 names,
		// each sector is 361 / 8 = 45.125 degrees, so 100 degrees gives index 2.
		int mRoundRange = (int)(tempAngel / (361.0f / mMaxRewardCount));
		mRewardControl.ShowReward((RewardControl.RewardMode)mRoundRange, ClaimCallback);
	}

    /// <summary>
    /// Runs after a reward is claimed. It moves the screen into Countdown and may offer the ad
    /// bonus spin.
    /// </summary>
    public void ClaimCallback()
    {
        string temp = CommonUtil.GetDateTime().ToString();

        // The claim time is saved once per regular spin. Later claims, such as after the bonus
        // spin, keep that timestamp.
        if(!isSetTime)
        {
            ArchiveManager.SetString("LastClickDailySpinnerTime", temp);
            isSetTime = true;
        }

        DailySpinnerButton.mCurrentMode = DailySpinnerButton.DailySpinnerButtonMode.Countdown;
        Debug.Log("ClaimCallback DailySpinnerButton.mCurrentMode:" + DailySpinnerButton.mCurrentMode);

        mSpinnerBg.SetActive(true);
        mStopButton.SetActive(true);
        mDailySpinnerLight.SetActive(true);
        mNextSpinObject.SetActive(true);
        mSpinnerMask.SetActive(true);

        mCloseButton.SetActive(true);

        mLockTips.gameObject.SetActive(false);

        mStop_rotate.SetActive(false);
        mStop_text.SetActive(false);

        mStopButton.GetComponent<SpriteRenderer>().sprite = mSotpButtonPressedSprite;

        // The countdown starts from a fixed 17:59:59 while the label shows 18:00:00. The first
        // TickDown, one second later, replaces this with UpdataTimeSpan's result unless that
        // method returns early.
        DailySpinnerButton.mTimeSpan = new TimeSpan(17, 59, 59);
        mNextSpinTime.text = "18:00:00";
        InvokeRepeating("TickDown", 1f, 1f);

        DateTime dateTime = Convert.ToDateTime(temp);
        Debug.Log("ClaimCallback:"+dateTime.ToShortDateString());

        string mLastAdRewardTime = ArchiveManager.GetString("LastAdRewardSpinnerTime");
        // The bonus offer is skipped when the ad-reward date is already today.
        if (mLastAdRewardTime == dateTime.ToShortDateString()) {
            
            //已经奖励转过
            Debug.Log("已经奖励过一次免费转盘");

        } else {

            //检查广告是否可以显示
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REQUEST_DAILYSPINNER, null);
            if (QMonoSingleton<AdManager>.Instance().IsRewardVideoReady()){
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_FILLED_DAILYSPINNER, null);
                mAdSpinButton.SetActive(true);
				Button[] mAdSpinButton_child = mAdSpinButton.GetComponentsInChildren<Button>();
				if (mAdSpinButton_child != null && mAdSpinButton_child.Length > 0) {
					mAdSpinButton_child[0].GetComponent<AdButtonControl>().AdRewardVideoFinishedCallback(AdRewardVideoFinishedCallback);
				}
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Page_Show, GaAnalyticsV4.ACTION_Video_spin, string.Empty);
            } else {
                Debug.Log("广告还没有准备好");
            }

        }

    }

	/// <summary>
	/// Clears the per-spin stop state and enables the collider. It does not release the wheel;
	/// isStop does that.
	/// </summary>
	private void SpinWheelValueReset()
	{
		//Init param.
		isExecuteStop = false;
		isExecuteStopCommand = false;
		time = 0.0f;

		mCollider.enabled = true;
		StopButtonControl.enable = false;
		StopButtonControl.mStopButtonClicked = false;
	}

	/// <summary>
	/// Runs when the reward video finishes. It reopens the wheel for a bonus spin and records the
	/// ad reward under today's date.
	/// </summary>
	private void AdRewardVideoFinishedCallback()
	{
		Debug.Log("继续转一圈");

		SpinWheelValueReset();

		transform.gameObject.SetActive(true);
		mStopButton.GetComponent<SpriteRenderer>().sprite = mSotpButtonPressedSprite;
		mStopButton.transform.DOScale(0.48f, 0f);

		mNextSpinObject.SetActive(false);

		mStop_text.SetActive(true);

		mSpinnerMask.SetActive(false);

		mAdSpinButton.SetActive(false);

		isStop = false;
		isExecuteStop = false;
		StopButtonControl.mStopButtonClicked = false;


		ExecuteSpinWheel();

		// Saves today's date with the flag "0". OnEnable and UpdataTimeSpan read this pair to
		// decide whether the offer stands and whether to hold the countdown.
		ArchiveManager.SetString("LastAdRewardSpinnerTime", CommonUtil.GetDateTime().ToShortDateString());
        ArchiveManager.SetString("isAdRewardSpinnerUse", "0");
        DailySpinnerButton.mCurrentMode = DailySpinnerButton.DailySpinnerButtonMode.Free;
	}
}
