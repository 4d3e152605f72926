/*
 * Builds a five-row preview of a win-streak run and the dialog that holds it. Each row reads the
 * shared streak record, the win count and the highest passed level, then works out which level it
 * shows and whether that level is done, current or still ahead. It then picks and draws a reward
 * set for that level. Within a row the steps run in a fixed order, because later steps read fields
 * that earlier ones set. The dialog fills its rows once per showing, and its close and continue
 * buttons slide it away before dismissing it.
 */
using System.Collections.Generic;
using DG.Tweening;
using ZalvoRo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the streak preview. Its images, texts and sprites must all be assigned in the
/// inspector, because the methods below read them directly.
/// </summary>
public class WinStreakPropListItemUI : MonoBehaviour
{
    public Text playLevelId;

    /// <summary>
    /// The shell sprite switches between WinShell, used on completed and current rows, and
    /// UnWinShell, used on rows still ahead.
    /// </summary>
    public Image shell;

    /// <summary>
    /// Shown only on Completed rows.
    /// </summary>
    public Image shellTick;

    /// <summary>
    /// Cover shown over the shell only on UnCompleted rows.
    /// </summary>
    public Image shellCloseTop;

    /// <summary>
    /// Reward icons inside PropsBg. As the reward type rises they appear in the order propRain,
    /// propBomb, propLine, propsAddmoves.
    /// </summary>
    public Image propRain;

    public Image propBomb;

    public Image propLine;

    public Image propsAddmoves;

    public Image PropsBg;

    /// <summary>
    /// Count labels on the bomb and line icons. The bomb label appears from type 5 and the line
    /// label from type 6.
    /// </summary>
    public Text propBomb_Number;

    public Text propLine_Number;

    public Sprite WinShell;

    public Sprite UnWinShell;

    /// <summary>
    /// Add5Moves replaces the default Add3Moves sprite on propsAddmoves only for type 7.
    /// </summary>
    public Sprite Add5Moves;

    public Sprite Add3Moves;

    /// <summary>
    /// Shown only on the Underway row.
    /// </summary>
    public Image lockShine;

    /// <summary>
    /// Shared streak record. When it is null the row falls back to highestPassedLevel and the win
    /// count is taken as 0.
    /// </summary>
    private WinStreakLevelItem mItemData;

    private int mItemIndex;

    /// <summary>
    /// Wins so far in the streak. It drives both the level window and the reward type.
    /// </summary>
    private int mWinedLevelCount;

    private int mCurrentLevelId;

    private int highestPassedLevel;

    /// <summary>
    /// Set in InitItemDate and read afterwards by SetPropsListShow, SetActiveSafe and
    /// SetTextActiveSafe.
    /// </summary>
    private LevelStatus mItemLevelState;

    /// <summary>
    /// Reward type: -1 and 0 hide the panel, and 1 to 7 show growing reward sets.
    /// </summary>
    private int mType;

    /// <summary>
    /// Entry point for a row at position 1 to 5. The shared data is read again on every call, so a
    /// reused row reflects the current streak.
    /// </summary>
    public void SetWinStreakPropsItem(int itemIndex)
    {
        mItemIndex = itemIndex;
        mItemData = QSingleton<WinStreakLevelActivities>.Instance().LevelActData();
        mWinedLevelCount = ((mItemData == null) ? 0 : mItemData.GetWinedCount());
        highestPassedLevel = GameInfoManager.CreateInstance().highestPassedLevel;
        SetContentView();
    }

    private void SetContentView()
    {
        // InitItemDate must run first: SetPropsListShow uses the state it sets to hide rewards on
        // completed rows and to dim icons on rows ahead.
        InitItemDate();
        mType = GetTypeNumber();
        Debug.Log("SetContentViews Get type=" + mType);
        SetPropsListShow(mType);
    }

    /// <summary>
    /// Slides a five-level window around the stored level L. With 0 wins the rows show L to L+4 and
    /// row 1 is current. With 1 win row 1 is done and row 2 is current. With 2 or more wins the
    /// window shifts back one, so rows show L-1 to L+3 and row 3 is current. Example: L = 40 with 3
    /// wins gives 39 and 40 done, 41 current, 42 and 43 ahead. Indices outside 1 to 5 keep the
    /// level and state from any earlier call.
    /// </summary>
    private void InitItemDate()
    {
        switch (mItemIndex)
        {
            case 1:
                if (mWinedLevelCount == 0)
                {
                    // Without a record the window starts at the level after highestPassedLevel, so
                    // with a highest passed level of 20 the rows show 21 to 25.
                    mCurrentLevelId = ((mItemData != null) ? mItemData.GetLevelId() : (highestPassedLevel + 1));
                    mItemLevelState = LevelStatus.Underway;
                }
                else if (mWinedLevelCount == 1)
                {
                    mCurrentLevelId = ((mItemData != null) ? mItemData.GetLevelId() : highestPassedLevel);
                    mItemLevelState = LevelStatus.Completed;
                }
                else
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() - 1) : (highestPassedLevel - 1));
                    mItemLevelState = LevelStatus.Completed;
                }
                break;
            case 2:
                if (mWinedLevelCount == 0)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 1) : (highestPassedLevel + 2));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                else if (mWinedLevelCount == 1)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 1) : (highestPassedLevel + 1));
                    mItemLevelState = LevelStatus.Underway;
                }
                else
                {
                    mCurrentLevelId = ((mItemData != null) ? mItemData.GetLevelId() : highestPassedLevel);
                    mItemLevelState = LevelStatus.Completed;
                }
                break;
            case 3:
                if (mWinedLevelCount == 0)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 2) : (highestPassedLevel + 3));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                else if (mWinedLevelCount == 1)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 2) : (highestPassedLevel + 2));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                else
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 1) : (highestPassedLevel + 1));
                    mItemLevelState = LevelStatus.Underway;
                }
                break;
            case 4:
                if (mWinedLevelCount == 0)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 3) : (highestPassedLevel + 4));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                else if (mWinedLevelCount == 1)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 3) : (highestPassedLevel + 3));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                else if (mWinedLevelCount >= 2)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 2) : (highestPassedLevel + 2));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                break;
            case 5:
                if (mWinedLevelCount == 0)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 4) : (highestPassedLevel + 5));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                else if (mWinedLevelCount == 1)
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 4) : (highestPassedLevel + 4));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                else
                {
                    mCurrentLevelId = ((mItemData != null) ? (mItemData.GetLevelId() + 3) : (highestPassedLevel + 3));
                    mItemLevelState = LevelStatus.UnCompleted;
                }
                break;
        }
        Debug.LogWarning("mItemIndex=" + mItemIndex + " mWinedLevelCount=" + mWinedLevelCount + "  mItemLevelState=" + mItemLevelState);
        // Completed shows the win shell with a tick, Underway the win shell with the shine, and
        // UnCompleted the other shell under its cover. Every state prints the level number.
        switch (mItemLevelState)
        {
            case LevelStatus.Completed:
                shell.sprite = WinShell;
                CommonUtil.SetActiveSafe(shellCloseTop.gameObject, false);
                CommonUtil.SetActiveSafe(shellTick.gameObject, true);
                CommonUtil.SetActiveSafe(lockShine.gameObject, false);
                playLevelId.text = mCurrentLevelId.ToString();
                break;
            case LevelStatus.Underway:
                shell.sprite = WinShell;
                CommonUtil.SetActiveSafe(shellCloseTop.gameObject, false);
                CommonUtil.SetActiveSafe(shellTick.gameObject, false);
                CommonUtil.SetActiveSafe(lockShine.gameObject, true);
                playLevelId.text = mCurrentLevelId.ToString();
                break;
            case LevelStatus.UnCompleted:
                shell.sprite = UnWinShell;
                CommonUtil.SetActiveSafe(shellCloseTop.gameObject, true);
                CommonUtil.SetActiveSafe(shellTick.gameObject, false);
                CommonUtil.SetActiveSafe(lockShine.gameObject, false);
                shellCloseTop.gameObject.SetActive(true);
                playLevelId.text = mCurrentLevelId.ToString();
                break;
        }
    }

    /// <summary>
    /// Maps row position and win count to a reward type. Row 1 is always 0 and row 5 is always -1.
    /// Rows 2, 3 and 4 give 1, 2 and 3 while wins are 2 or fewer, then wins minus 1, wins, and wins
    /// plus 1, capped at 7. Example: 4 wins gives types 3, 4 and 5; 9 wins gives 7 for all three.
    /// </summary>
    private int GetTypeNumber()
    {
        switch (mItemIndex)
        {
            case 1:
                return 0;
            case 2:
                if (mWinedLevelCount <= 2)
                {
                    return 1;
                }
                if (mWinedLevelCount <= 7)
                {
                    return mWinedLevelCount - 1;
                }
                return 7;
            case 3:
                if (mWinedLevelCount <= 2)
                {
                    return 2;
                }
                if (mWinedLevelCount <= 7)
                {
                    return mWinedLevelCount;
                }
                return 7;
            case 4:
                if (mWinedLevelCount <= 2)
                {
                    return 3;
                }
                if (mWinedLevelCount <= 6)
                {
                    return mWinedLevelCount + 1;
                }
                return 7;
            case 5:
                return -1;
            // Any other position gets 0, which hides the reward panel.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Each step up to type 4 adds one icon and 100 units of background height, from 170 at type 1
    /// to 470 at type 4. Types 5 to 7 keep that height and add the count labels, then the larger
    /// move sprite.
    /// </summary>
    private void SetPropsListShow(int type)
    {
        // The panel is switched on first and only types 0 and -1 switch it off again, so a reused
        // row that was hidden can reappear.
        CommonUtil.SetActiveSafe(PropsBg.gameObject, true);
        switch (mItemLevelState)
        {
            // A completed row shows no rewards, whatever type was computed for it.
            case LevelStatus.Completed:
                type = 0;
                break;
            case LevelStatus.Underway:
                break;
            case LevelStatus.UnCompleted:
                break;
        }
        // Reset on every call so a row that once showed type 7 does not keep the Add5Moves sprite.
        propsAddmoves.sprite = Add3Moves;
        switch (type)
        {
            case 0:
                CommonUtil.SetActiveSafe(PropsBg.gameObject, false);
                break;
            case 1:
                PropsBg.GetComponent<RectTransform>().sizeDelta = new Vector2(136f, 170f);
                SetActiveSafe(propRain, isActive: true);
                SetActiveSafe(propBomb, isActive: false);
                SetActiveSafe(propLine, isActive: false);
                SetActiveSafe(propsAddmoves, isActive: false);
                SetTextActiveSafe(propBomb_Number, isActive: false);
                SetTextActiveSafe(propLine_Number, isActive: false);
                break;
            case 2:
                PropsBg.GetComponent<RectTransform>().sizeDelta = new Vector2(136f, 270f);
                SetActiveSafe(propRain, isActive: true);
                SetActiveSafe(propBomb, isActive: true);
                SetActiveSafe(propLine, isActive: false);
                SetActiveSafe(propsAddmoves, isActive: false);
                SetTextActiveSafe(propBomb_Number, isActive: false);
                SetTextActiveSafe(propLine_Number, isActive: false);
                break;
            case 3:
                PropsBg.GetComponent<RectTransform>().sizeDelta = new Vector2(136f, 370f);
                SetActiveSafe(propRain, isActive: true);
                SetActiveSafe(propBomb, isActive: true);
                SetActiveSafe(propLine, isActive: true);
                SetActiveSafe(propsAddmoves, isActive: false);
                SetTextActiveSafe(propBomb_Number, isActive: false);
                SetTextActiveSafe(propLine_Number, isActive: false);
                break;
            case 4:
                PropsBg.GetComponent<RectTransform>().sizeDelta = new Vector2(136f, 470f);
                SetActiveSafe(propRain, isActive: true);
                SetActiveSafe(propBomb, isActive: true);
                SetActiveSafe(propLine, isActive: true);
                SetActiveSafe(propsAddmoves, isActive: true);
                SetTextActiveSafe(propBomb_Number, isActive: false);
                SetTextActiveSafe(propLine_Number, isActive: false);
                break;
            case 5:
                PropsBg.GetComponent<RectTransform>().sizeDelta = new Vector2(136f, 470f);
                SetActiveSafe(propRain, isActive: true);
                SetActiveSafe(propBomb, isActive: true);
                SetActiveSafe(propLine, isActive: true);
                SetActiveSafe(propsAddmoves, isActive: true);
                SetTextActiveSafe(propBomb_Number, isActive: true);
                SetTextActiveSafe(propLine_Number, isActive: false);
                break;
            case 6:
                PropsBg.GetComponent<RectTransform>().sizeDelta = new Vector2(136f, 470f);
                SetActiveSafe(propRain, isActive: true);
                SetActiveSafe(propBomb, isActive: true);
                SetActiveSafe(propLine, isActive: true);
                SetActiveSafe(propsAddmoves, isActive: true);
                SetTextActiveSafe(propBomb_Number, isActive: true);
                SetTextActiveSafe(propLine_Number, isActive: true);
                break;
            case 7:
                propsAddmoves.sprite = Add5Moves;
                PropsBg.GetComponent<RectTransform>().sizeDelta = new Vector2(136f, 470f);
                SetActiveSafe(propRain, isActive: true);
                SetActiveSafe(propBomb, isActive: true);
                SetActiveSafe(propLine, isActive: true);
                SetActiveSafe(propsAddmoves, isActive: true);
                SetTextActiveSafe(propBomb_Number, isActive: true);
                SetTextActiveSafe(propLine_Number, isActive: true);
                break;
            case -1:
                CommonUtil.SetActiveSafe(PropsBg.gameObject, false);
                break;
        }
    }

    /// <summary>
    /// Shows or hides an icon. A shown icon gets full opacity on completed or current rows and half
    /// opacity on rows ahead. A hidden icon keeps its old colour until it is next shown.
    /// </summary>
    private void SetActiveSafe(Image image, bool isActive)
    {
        CommonUtil.SetActiveSafe(image.gameObject, isActive);
        if (!isActive)
        {
            return;
        }
        switch (mItemLevelState)
        {
            case LevelStatus.Completed:
                image.color = new Color(1f, 1f, 1f, 1f);
                break;
            case LevelStatus.Underway:
                image.color = new Color(1f, 1f, 1f, 1f);
                break;
            case LevelStatus.UnCompleted:
                image.color = new Color(1f, 1f, 1f, 0.5f);
                break;
        }
    }

    /// <summary>
    /// Same opacity rule as SetActiveSafe, applied to the count labels.
    /// </summary>
    private void SetTextActiveSafe(Text text, bool isActive)
    {
        CommonUtil.SetActiveSafe(text.gameObject, isActive);
        if (!isActive)
        {
            return;
        }
        switch (mItemLevelState)
        {
            case LevelStatus.Completed:
                text.color = new Color(1f, 1f, 1f, 1f);
                break;
            case LevelStatus.Underway:
                text.color = new Color(1f, 1f, 1f, 1f);
                break;
            case LevelStatus.UnCompleted:
                text.color = new Color(1f, 1f, 1f, 0.5f);
                break;
        }
    }
}
/// <summary>
/// Dialog holding the five preview rows, level1 to level5, each given its fixed position index.
/// </summary>
public class WinStreakPropsListUI : BaseTipUI
{
    public Button closeBtn;

    public Button continueBtn;

    public WinStreakPropListItemUI level1;
    public WinStreakPropListItemUI level2;
    public WinStreakPropListItemUI level3;
    public WinStreakPropListItemUI level4;
    public WinStreakPropListItemUI level5;
    public GameObject tipCanvasAnimObject;

    private void Start()
    {
        closeBtn.onClick.AddListener(OnBack);
        continueBtn.onClick.AddListener(OnContinue);
        // Routes the base dialog's back action to the same slide-out as the close button.
        OnBackClick = OnBack;
        NeedLayer = 2;
    }

    /// <summary>
    /// The IsShow guard stops a repeat call while the dialog is open from storing the key again or
    /// rebuilding the rows. The current GetWSOptiId is stored under Key_WS_ShowMainUIOnce, the same
    /// key the rejoin dialog sets to -10.
    /// </summary>
    public override void Show()
    {
        if (!IsShow)
        {
            base.Show();
            ArchiveManager.SetInt("Key_WS_ShowMainUIOnce", QSingleton<WinStreakLevelActivities>.Instance().GetWSOptiId());
            InitLevelData();
        }
    }

    private void OnBack()
    {
        SoundControl.Instance.PlayButtonClick();
        // Tweens the panel up to a local Y of Screen.height + 50 with an InOutBack ease. Only when
        // the tween finishes does it wait a further 0.1 s and then dismiss.
        tipCanvasAnimObject.gameObject.transform.DOLocalMoveY(Screen.height + 50, CommonDefine.hideTipCanvasAnimWaitSec).SetEase(Ease.InOutBack).OnComplete(delegate
        {
            StartCoroutine(DelayBackPress());
        });
    }

    private System.Collections.IEnumerator DelayBackPress()
    {
        yield return new WaitForSeconds(0.1f);
        CloseUI();
    }

    private void CloseUI()
    {
        DialogUIManager.Instance.DismissUI(this);
    }

    private void OnContinue()
    {
        // When highestPassedLevel is below 280, the task tip for the next level opens, and its
        // callback loads the game scene. In every case the panel then closes.
        if (GameInfoManager.CreateInstance().highestPassedLevel < 280)
        {
            CommonTipUI.Instance.ShowLevelTaskTip(LevelConfig.Instance.GetLevelInfo(GameInfoManager.CreateInstance().highestPassedLevel + 1), "LevelMap", delegate
            {
                GameData.Instance.LoadSence(SenceType.Game);
            }, ID);
        }
        OnBack();
    }

    private void InitLevelData()
    {
        int highestPassedLevel = GameInfoManager.CreateInstance().highestPassedLevel;
        // Returns before filling any row when highestPassedLevel is 1 or less, so the rows keep
        // whatever they showed before.
        if (highestPassedLevel <= 1)
        {
            Debug.LogWarning("不能配置解锁关卡小于1的情况");
            return;
        }
        level1.SetWinStreakPropsItem(1);
        level2.SetWinStreakPropsItem(2);
        level3.SetWinStreakPropsItem(3);
        level4.SetWinStreakPropsItem(4);
        level5.SetWinStreakPropsItem(5);
    }
}
