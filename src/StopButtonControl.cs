/*
 * Handles presses on the spinner stop button through static flags shared by all instances.
 * mStopButtonClicked blocks repeat presses until Start resets it, and enable decides whether a
 * press does anything. A pending AdButtonControl.mSpinButtonClick flag is used up and lets the
 * press skip the mode checks.
 */
using UnityEngine;
using ZalvoRo;

public class StopButtonControl : MonoBehaviour {
    
    public Sprite mClickedSprite;

    public static bool enable;
    public static bool mStopButtonClicked = false;
	// Use this for initialization
	void Start () {
        mStopButtonClicked = false;
    }

    /// <summary>
    /// Without the spin flag, a press is ignored after a stop or while the mode is None or
    /// Countdown.
    /// </summary>
    void OnMouseDown()
    {
        if(AdButtonControl.mSpinButtonClick)
        {
            AdButtonControl.mSpinButtonClick = false;
        }
        else if (mStopButtonClicked || DailySpinnerButton.mCurrentMode == DailySpinnerButton.DailySpinnerButtonMode.None 
            || DailySpinnerButton.mCurrentMode == DailySpinnerButton.DailySpinnerButtonMode.Countdown)
        {
            return;
        }
        if(enable)
        {
            SoundControl.Instance.PlayButtonClick();
            mStopButtonClicked = true;
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.sprite = mClickedSprite;
            }

            // The analytics action is the video spin when the stored spinner date is today,
            // otherwise the free action.
            var dateStr = ArchiveManager.GetString("LastAdRewardSpinnerTime");
            if (string.Equals(dateStr, CommonUtil.GetDateTime().ToShortDateString()))
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Stop_Click, GaAnalyticsV4.ACTION_Video_spin, string.Empty);
            }
            else
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_Spin_Stop_Click, GaAnalyticsV4.ACTION_Free, string.Empty);
            }
        }
    }
}
