/*
 * Win-streak icon whose time window comes from WinStreakLevelActivities and which shows progress
 * as wins out of 7. It is non-resident. When its countdown ends, Hide deactivates it, returns it
 * to the pool and requests a new activity. Its visibility check asks the activity whether it is
 * running, and it can place a bubble particle beside itself.
 */
using ZalvoRo;
using UnityEngine;
using UnityEngine.UI;



public class WinStreakEntrance : Entrance
{
    public static string KEY = "Key_WinStreak";

    public Text mProgress;
    private bool mTextIsSetNumberFont;
    private bool mTextIsSetTextFont;

    GameObject mEntranceBubble;
    public override string GetCategory_Key()
    {
        return KEY;
    }
    void Awake()
    {
        base.Awake();
        TryShow();
    }

    public void TryShow()
    {
        long[] startAndEndTime = WinStreakLevelActivities.Instance().GetStartEndTime();
        mShowType = ShowRuleType.NonResident;
        // Indexes 0 and 1 of the array are used as the start and end of the TimeLeft window.
        SetAvaliableTime(startAndEndTime[0], startAndEndTime[1]).SetType(RuleType.TimeLeft).Build();
    }

    void Update()
    {
        base.Update();
        // Shows 0 when there is no activity data and caps the count at 7, so 9 wins reads "7/7".
        string num = WinStreakLevelActivities.Instance().LevelActData() == null ? "0" : WinStreakLevelActivities.Instance().LevelActData().mWindCount >= 7 ? "7" : WinStreakLevelActivities.Instance().LevelActData().mWindCount.ToString();
        mProgress.text = num + "/7";

        // A colon means the hh:mm:ss countdown, drawn at size 42; otherwise the day text is drawn
        // at 32. The paired flags make each size apply once per switch instead of every frame.
        if (!mTextIsSetNumberFont && mCountdownText.IsActive() && mCountdownText.text.Contains(":"))
        {
            mCountdownText.fontSize = 42;
            mTextIsSetNumberFont = true;
            mTextIsSetTextFont = false;
        }
        else if (!mTextIsSetTextFont && mCountdownText.IsActive() && !mCountdownText.text.Contains(":"))
        {
            mCountdownText.fontSize = 32;
            mTextIsSetTextFont = true;
            mTextIsSetNumberFont = false;
        }
    }

    public override bool CanShow()
    {
        return WinStreakLevelActivities.Instance().IsInAct();
    }

    public override void Hide()
    {
        Debug.Log("WinStreakEntrance hide-----");
        gameObject.SetActive(false);
        base.Hide();
        // After returning itself to the pool, the entrance requests the next win-streak activity.
        WinStreakLevelActivities.Instance().RequestNewWsAct();
    }

    public void OnClick()
    {
        WinStreakLevelActivities.Instance().ShowActMainWhenQuitOrStop(-2);
    }

    public void AddParticeObj()
    {
        if (mEntranceBubble == null)
        {

            // The bubble is created once and reused; later calls only reactivate it.
            GameObject obj = Resources.Load("Prefabs/UI/BuddlePartice") as GameObject;
            if (obj != null)
            {
                mEntranceBubble = Instantiate(obj);
                mEntranceBubble.transform.SetParent(this.transform);
                // Placed at a fixed offset of (180, -60) from the icon.
                mEntranceBubble.transform.localPosition = new Vector3(180f, -60f, 0);
                mEntranceBubble.transform.localScale = new Vector3(1f, 1f, 1f);
                mEntranceBubble.GetComponent<BubbleParticleController>().SetBubble(0);
            }
        }
        CommonUtil.SetActiveSafe(mEntranceBubble, true);

    }
    public void RemoveParticeOBj()
    {
        if (mEntranceBubble != null)
        {
            CommonUtil.SetActiveSafe(mEntranceBubble, false);
        }
    }
}
