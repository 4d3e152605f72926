/*
 * Covers the win-streak rejoin and related helpers. A dialog resets the stored streak and offers a
 * paid rejoin. A strip shows streak rewards when a level starts. Static helpers store server
 * activity info as JSON through ES2 and test time windows, and a small component forwards particle
 * calls to its entrance. The rejoin dialog reports through one registered callback: true after a
 * rejoin, false when it is dismissed. After a store purchase the dialog may reopen itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static FruitGoStore;
using ZalvoRo;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// RegisterOnRejoin must be called before the dialog can close through OnBack, because CloseUI
/// invokes the callback directly.
/// </summary>
public class WinStreakRejoinUI : BaseTipUI
{
    public Button mGotItBtn;

    public Button mRejoinBtn;

    public Button mCloseBtn;

    private BoolDelegate TipsOnRejoined;

    public GameObject mAnimObject;

    private void Start()
    {
        mGotItBtn.onClick.AddListener(OnGotIt);
        mRejoinBtn.onClick.AddListener(OnRejoin);
        mCloseBtn.onClick.AddListener(OnClose);
        OnBackClick = OnClose;
    }

    public void RegisterOnRejoin(BoolDelegate OnRejoin)
    {
        TipsOnRejoined = OnRejoin;
    }

    /// <summary>
    /// Showing the dialog resets the streak. It takes the current record, or builds one for the
    /// level after highestPassedLevel from the stored first-phase server info, which must then
    /// exist. It marks the rejoin dialog as shown, sets the win count to 0 and saves the record. It
    /// also sets Key_WS_ShowMainUIOnce to -10.
    /// </summary>
    public override void Show()
    {
        base.Show();
        WinStreakLevelItem winStreakLevelItem = QSingleton<WinStreakLevelActivities>.Instance().LevelActData();
        if (winStreakLevelItem == null)
        {
            WinSkInfo serverDate = WSDateUtils.GetServerDate(WSDateUtils.WSServerFileType.Ws_first);
            winStreakLevelItem = new WinStreakLevelItem(GameInfoManager.CreateInstance().highestPassedLevel + 1, 0, serverDate.optiId);
        }
        winStreakLevelItem.mIsShowRejoinDialog = true;
        winStreakLevelItem.mWindCount = 0;
        QSingleton<WinStreakLevelActivities>.Instance().UpdateLocalDate(winStreakLevelItem);
        ArchiveManager.SetInt("Key_WS_ShowMainUIOnce", -10);
    }

    /// <summary>
    /// Shared close path for the close button, the got-it button and the back action. It plays the
    /// hide animation, waits its length, reports false, then dismisses.
    /// </summary>
    private void OnBack()
    {
        SoundControl.Instance.PlayButtonClick();
        mAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
        StartCoroutine(DelayBackPress());
    }

    private System.Collections.IEnumerator DelayBackPress()
    {
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        CloseUI();
    }

    private void CloseUI()
    {
        TipsOnRejoined(false);
        DialogUIManager.Instance.DismissUI(this);
    }

    private void OnClose()
    {
        OnBack();
    }

    private void OnGotIt()
    {
        OnBack();
    }

    private void OnRejoin()
    {
        // Runs as a coroutine so the hide animation can finish before the callback fires.
        StartCoroutine(OnRejoined());
    }

    private System.Collections.IEnumerator OnRejoined()
    {
        // With at least 25 coins the rejoin is paid at once. The dialog then dismisses itself
        // directly rather than through CloseUI, so the callback receives only true.
        if (GameInfoManager.CreateInstance().coinAmount >= 25)
        {
            GameInfoManager.CreateInstance().SpendCoins(25);
            SoundControl.Instance.PlayButtonClick();
            mAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
            if (TipsOnRejoined != null)
            {
                TipsOnRejoined(true);
            }
            DialogUIManager.Instance.DismissUI(this);
            yield break;
        }
        // When coins are short it waits one frame first. If there is no network or the store
        // cannot be shown, a no-connection tip appears and this dialog stays open. Otherwise the
        // dialog is dismissed and the store opens with OnBuyEnd as its result handler.
        yield return null;
        if (CommonUtil.NotReachableNetWork() || (ProductInfoCenter._instance != null && !ProductInfoCenter._instance.isCanShowStoreUI()))
        {
            CommonTipUI.Instance.ShowNoConnectionTip(null, -2);
            yield break;
        }
        DialogUIManager.Instance.DismissUI(this);
        CommonTipUI.Instance.ShowPurchaseStoreDialog(PurchaseProductType.WinStreak_Rejoin, OnBuyEnd);
    }

    private void OnBuyEndListener()
    {
    }

    private void OnBuyEnd(bool isSuccess)
    {
        // After a successful purchase, 25 coins are charged and true is reported only if the
        // balance now covers them. Otherwise, and after a failed purchase, the rejoin dialog opens
        // again with the same callback.
        if (isSuccess)
        {
            Debug.Log("Winstreak rejoin purchase failed, to nothing");
            if (GameInfoManager.CreateInstance().coinAmount >= 25)
            {
                GameInfoManager.CreateInstance().SpendCoins(25);
                if (TipsOnRejoined != null)
                {
                    TipsOnRejoined(true);
                }
            }
            else
            {
                CommonTipUI.Instance.ShowWinStreakRejoinUI(TipsOnRejoined);
            }
        }
        else
        {
            CommonTipUI.Instance.ShowWinStreakRejoinUI(TipsOnRejoined);
            Debug.Log("Winstreak rejoin purchase failed, to nothing");
        }
    }
}
/// <summary>
/// Reward strip shown when a level starts during a win streak.
/// </summary>
public class WS_PropsAddShow : MonoBehaviour
{
    public GameObject propsBgWithIconList;

    public GameObject propsIconList;

    private WinStreakLevelItem mWsItem;

    private void Start()
    {
    }

    /// <summary>
    /// Shown only for the newest level, highestPassedLevel + 1, and only while the activity is
    /// running. With a live record and at least one win, the strip starts at y 0 and slides down by
    /// 160. With no live record but a failed earlier one, it starts at -160, plays the hide
    /// animations and clears that record. With fewer than one win it stays hidden.
    /// </summary>
    public void InitView(int currentLevelId)
    {
        if (currentLevelId != GameInfoManager.CreateInstance().highestPassedLevel + 1)
        {
            Debug.LogWarning("currentLevelId = " + currentLevelId + "  is not the newest level, do not show winstreak level props ");
            DontShowThisView();
        }
        else if (QSingleton<WinStreakLevelActivities>.Instance().IsInAct())
        {
            mWsItem = QSingleton<WinStreakLevelActivities>.Instance().LevelActData();
            if (mWsItem != null)
            {
                int num = mWsItem.GetWinedCount();
                if (num - 1 < 0)
                {
                    Debug.LogWarning("WinedLevelCount = " + num + "  刚开始活动，下一关开始装备道具 ");
                    DontShowThisView();
                }
                else
                {
                    CommonUtil.SetActiveSafe(base.gameObject, true);
                    WSLevelStartTaskBgImage component = propsBgWithIconList.GetComponent<WSLevelStartTaskBgImage>();
                    // Background art is capped at 4 steps while the icon list gets the full count,
                    // so 6 wins gives SetImages 4 and AddPropsItem 6.
                    component.SetImages((num >= 4) ? 4 : num);
                    WSLevelStartTaskPropsList component2 = propsIconList.GetComponent<WSLevelStartTaskPropsList>();
                    component2.AddPropsItem(num);
                    base.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                    DoAnim();
                }
            }
            else if (QSingleton<WinStreakLevelActivities>.Instance().GetFailedOldItem() != null)
            {
                mWsItem = QSingleton<WinStreakLevelActivities>.Instance().GetFailedOldItem();
                if (mWsItem != null)
                {
                    int num2 = mWsItem.GetWinedCount();
                    if (num2 - 1 < 0)
                    {
                        Debug.LogWarning("WinedLevelCount = " + num2 + "  刚开始活动，下一关开始装备道具 ");
                        DontShowThisView();
                    }
                    else
                    {
                        CommonUtil.SetActiveSafe(base.gameObject, true);
                        WSLevelStartTaskBgImage component3 = propsBgWithIconList.GetComponent<WSLevelStartTaskBgImage>();
                        component3.SetImages((num2 >= 4) ? 4 : num2);
                        WSLevelStartTaskPropsList component4 = propsIconList.GetComponent<WSLevelStartTaskPropsList>();
                        component4.AddPropsItem(num2);
                        base.gameObject.transform.localPosition = new Vector3(0f, -160f, 0f);
                        component4.DoHideAnim();
                        StartCoroutine(DoBgHideAnim());
                        // Clearing the failed record makes this fade-out play only on the first
                        // level start after the streak ended.
                        QSingleton<WinStreakLevelActivities>.Instance().SetFailedOldItem(null);
                    }
                }
            }
            else
            {
                DontShowThisView();
            }
        }
        else
        {
            DontShowThisView();
        }
    }

    private void DontShowThisView()
    {
        Debug.Log("DontShowThisView method called-----");
        CommonUtil.SetActiveSafe(base.gameObject, false);
    }

    private void DoAnim()
    {
        base.gameObject.transform.DOBlendableLocalMoveBy(new Vector3(0f, -160f, 0f), 0.8f);
    }

    private IEnumerator DoBgHideAnim()
    {
        // Keeps the strip lowered for 2 s, then slides it back to y 0 over 0.3 s.
        yield return new WaitForSeconds(2f);
        base.gameObject.transform.DOLocalMoveY(0f, 0.3f);
    }
}
/// <summary>
/// Static helpers that keep one JSON record per activity phase in ES2 storage and test time
/// windows.
/// </summary>
public class WSDateUtils
{
    public enum WSServerFileType
    {
        Ws_first,
        Ws_rejoin,
        Ws_second
    }

    private const string WSActDataFirstFileName = "ws_server_first_date";

    private const string WSActDataRejoinFileName = "ws_server_rejoin_date";

    private const string WSActDataSecondFileName = "ws_server_second_date";

    /// <summary>
    /// Returns false for a null info, or when either time fails to parse as a long. Otherwise
    /// Entrance.IsAviliablePeriod decides.
    /// </summary>
    public static bool IsInPeriod(WinSkInfo info)
    {
        long result = 0L;
        long result2 = 0L;
        if (info == null)
        {
            return false;
        }
        if (!long.TryParse(info.startTime, out result) || !long.TryParse(info.endTime, out result2) || !Entrance.IsAviliablePeriod(result, result2))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null when nothing is stored for the phase. Stored text is deserialized with LitJson.
    /// </summary>
    public static WinSkInfo GetServerDate(WSServerFileType type)
    {
        string serverFileName = GetServerFileName(type);
        WinSkInfo winSkInfo = null;
        if (ES2.Exists(serverFileName))
        {
            string json = ES2.Load<string>(serverFileName);
            winSkInfo = JsonMapper.ToObject<WinSkInfo>(json);
            Debug.Log("getWinStreakServerData=" + json + " info wsID=" + winSkInfo.opacId + "  wsLevel=" + winSkInfo.openLevel + "  wsType=" + winSkInfo.operType);
        }
        return winSkInfo;
    }

    /// <summary>
    /// Replaces any stored record for the phase with the info serialized to JSON.
    /// </summary>
    public static void SaveServerWsDate(WSServerFileType type, WinSkInfo info)
    {
        string serverFileName = GetServerFileName(type);
        if (ES2.Exists(serverFileName))
        {
            ES2.Delete(serverFileName);
        }
        ES2.Save(JsonMapper.ToJson(info), serverFileName);
    }

    public static void DeleteWSServerLocalFile(WSServerFileType type)
    {
        string serverFileName = GetServerFileName(type);
        if (ES2.Exists(serverFileName))
        {
            ES2.Delete(serverFileName);
        }
    }

    /// <summary>
    /// The names returned here match the three constants above, so renaming a file means changing
    /// both.
    /// </summary>
    private static string GetServerFileName(WSServerFileType type)
    {
        switch (type)
        {
            case WSServerFileType.Ws_first:
                return "ws_server_first_date";
            case WSServerFileType.Ws_rejoin:
                return "ws_server_rejoin_date";
            case WSServerFileType.Ws_second:
                return "ws_server_second_date";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Deletes the stored record for a phase, logging whether one was there.
    /// </summary>
    private void DeleteWSLevelData(WSServerFileType type)
    {
        string serverFileName = GetServerFileName(type);
        if (ES2.Exists(serverFileName))
        {
            Debug.LogWarning("-------DeleteWSLevelData --DeleteFromLocal ----------------");
            ES2.Delete(serverFileName);
        }
        else
        {
            Debug.LogWarning("-------DeleteWSLevelData --DeleteFromLocal ---not Exists-------------");
        }
    }

    /// <summary>
    /// The rejoin window runs from the first-phase endTime to endTime + 172800000, as judged by
    /// Entrance.IsAviliablePeriod. It is false when no first-phase info is stored or endTime does
    /// not parse.
    /// </summary>
    public static bool IsInCanRejoinPeriod()
    {
        WinSkInfo serverDate = GetServerDate(WSServerFileType.Ws_first);
        if (serverDate == null)
        {
            return false;
        }
        long result = 0L;
        bool flag = long.TryParse(serverDate.endTime, out result);
        if (flag)
        {
            return Entrance.IsAviliablePeriod(result, result + 172800000L);
        }
        return false;
    }

    /// <summary>
    /// Reads the string as milliseconds after the 1970 epoch, converted to local time; double.Parse
    /// throws on non-numeric text. Example: "1000" gives one second after that local epoch.
    /// </summary>
    public static DateTime ConvertStringToDateTime(string timeStamp)
    {
        DateTime dateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        DateTime result = dateTime.AddMilliseconds(double.Parse(timeStamp));
        return result;
    }

    /// <summary>
    /// Inverse of ConvertStringToDateTime; the cast to long drops fractional milliseconds.
    /// </summary>
    public static long ConvertDateTimeToMillseconds(DateTime dateTime)
    {
        DateTime dateTime2 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long num = (long)(dateTime - dateTime2).TotalMilliseconds;
        Debug.Log(num);
        return num;
    }
}
/// <summary>
/// Forwards particle add and remove calls to the parent entrance.
/// </summary>
public class WSEntranceBirdBubble : MonoBehaviour
{
    public WinStreakEntrance mParentObj;

    public void OnBirdDownEnd()
    {
        // Adds the parent's particle object only when no tip is on screen.
        if (mParentObj != null && !GameData.Instance.isShowTip)
        {
            mParentObj.AddParticeObj();
        }
    }

    public void OnBirdDownEndAfter1Second()
    {
        if (mParentObj != null)
        {
            mParentObj.RemoveParticeOBj();
        }
    }
}
