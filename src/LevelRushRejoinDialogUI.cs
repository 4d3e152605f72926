/*
 * Rejoin dialog with two layouts, chosen in Show by the flag from AddDialogAttribute. With the
 * flag set, it shows one Continue button and the completion artwork and leaves the rejoin flag
 * untouched. Otherwise it records has_show_Rejoin_dialog, shows the rejoin and continue buttons
 * only when the network is reachable and a reward video is ready, and picks the Christmas or
 * normal panel. The rejoin button plays a reward video, and on success the rejoin callback runs
 * and the dialog closes; the other buttons and the back action just close it after the hide
 * animation.
 */
using ZalvoRo;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LevelRushRejoinDialogUI : BaseTipUI
{
    public Button closeBtn;
    public Button contuineBtn;
    public Button rejoinBtn;

    public Image dialogBg;

    public GameObject nomalRushObj;
    public Text nomalRushEndText;//普通的LevelRush结束时间

    public GameObject santaRushObj;
    public Text santaRushEndText;//圣诞节LevelRush结束时间 

    public Button santaRushClickBtn;


    public GameObject operateBtns;

    public Image titleNpc;
    public Sprite santa_Rejoin_Sprite;
    public Sprite santa_CompleteLevelRush_Sprite;


    private bool mIsClick = false;
    VoidDelegate TipsOnRejoined;
    public GameObject tipCanvasAnimObject;

    // Use this for initialization
    void Start()
    {
        closeBtn.onClick.AddListener(OnClose);
        contuineBtn.onClick.AddListener(OnClose);
        rejoinBtn.onClick.AddListener(this.OnRejoin);
        santaRushClickBtn.onClick.AddListener(OnClose);

        OnBackClick = new BackEventListener(OnClose);
    }

    public override void Dismiss()
    {
        base.Dismiss();
        // Removes the ad handlers whenever Dismiss runs, so a later video result cannot reach this
        // dialog. Removing a handler that was never added has no effect.
        AdManager.rewardVideoFinishedHandler -= VideoReward;
        AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
    }

    public void AddDialogAttribute(VoidDelegate onJoined,bool isClick ) {
        // Call this before Show, because Show reads mIsClick.
        this.TipsOnRejoined = onJoined;
        this.mIsClick = isClick;
    }

    public override void Show()
    {
        base.Show();
        if (mIsClick)
        {
            CommonUtil.SetActiveSafe(santaRushClickBtn.gameObject, true);
            santaRushClickBtn.GetComponentInChildren<Localize>().SetTerm("Continue");
            santaRushClickBtn.GetComponent<RectTransform>().localScale = Vector3.one;

            CommonUtil.SetActiveSafe(operateBtns, false);
            santaRushObj.SetActive(true);
            nomalRushObj.SetActive(false);

            titleNpc.sprite = santa_CompleteLevelRush_Sprite;

            santaRushEndText.text = LanguageUtils.Get("Complete the level to open reward box");

            dialogBg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(908, 912);


            // Returning here skips setting has_show_Rejoin_dialog, so this layout does not block
            // CanShowLevelRushEndDialog.
            return;
        }
        else
        {
            ArchiveManager.SetBoolean("has_show_Rejoin_dialog", true);
        }

        // Without a reachable network and a ready reward video, the rejoin option is hidden and
        // only a "LevelRush_GotIt" button at 0.9 scale remains.
        if (!CommonUtil.NotReachableNetWork() && QMonoSingleton<AdManager>.Instance().IsRewardVideoReady())
        {
            CommonUtil.SetActiveSafe(operateBtns, true);
            CommonUtil.SetActiveSafe(santaRushClickBtn.gameObject, false);
        }
        else
        {
            CommonUtil.SetActiveSafe(operateBtns, false);

            CommonUtil.SetActiveSafe(santaRushClickBtn.gameObject, true);
            santaRushClickBtn.GetComponentInChildren<Localize>().SetTerm("LevelRush_GotIt");
            santaRushClickBtn.GetComponent<RectTransform>().localScale = Vector3.one * 0.9f;
        }
        

        // The Christmas panel uses a taller background, 908 by 912, against 908 by 644 for the
        // normal panel.
        if (LevelRushManager.IsInChristmas())
        {
            santaRushObj.SetActive(true);
            nomalRushObj.SetActive(false);

            titleNpc.sprite = santa_Rejoin_Sprite;
            dialogBg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(908, 912);
        }
        else
        {
            nomalRushObj.SetActive(true);
            santaRushObj.SetActive(false);

            santaRushEndText.text = LanguageUtils.Get("LevelRush_Santa_End");

            dialogBg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(908, 644);
        }
        
    }

    void OnClose()
    {
        StartCoroutine(OkBtnOnClick());
    }
    IEnumerator OkBtnOnClick()
    {
        SoundControl.Instance.PlayButtonClick();

        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");

        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

        DialogUIManager.Instance.DismissUI(this);
    }
    IEnumerator OkRejoinOnClick()
    {
        // Spends 10 coins when the balance allows and closes with the rejoin callback. Otherwise,
        // unless the network or store is unavailable, it closes this dialog and opens the store
        // with RejoinSpeenCoins as the purchase result handler.
        if (GameInfoManager.CreateInstance().coinAmount >= 10)
        {
            GameInfoManager.CreateInstance().SpendCoins(10);

            SoundControl.Instance.PlayButtonClick();

            tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");

            yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);

            if (TipsOnRejoined != null)
            {
                TipsOnRejoined();
            }

            DialogUIManager.Instance.DismissUI(this);
        }
        else
        {
            yield return null;
            // With no network, or a store that cannot be shown, a no-connection tip appears and
            // this dialog stays open.
            if (CommonUtil.NotReachableNetWork() || (ProductInfoCenter._instance != null && !ProductInfoCenter._instance.isCanShowStoreUI()))
            {
                CommonTipUI.Instance.ShowNoConnectionTip(null, -2);
                yield break;
            }

            DialogUIManager.Instance.DismissUI(this);

            //费用不足，就弹出选择购买哪一个
            CommonTipUI.Instance.ShowPurchaseStoreDialog(FruitGoStore.PurchaseProductType.levelRush_Rejoin, RejoinSpeenCoins);
        }
    }

    void OnRejoin()
    {
        OnClickWatchVideo();
    }

      void RejoinSpeenCoins(bool isSuccess)
    {
        // After a successful purchase, 10 coins are charged and the callback runs. If the balance
        // is still short or the purchase failed, ShowLevelRushRejoinTip receives the same
        // callback.
        if (isSuccess)
        {
            //花费改成 10
            if (GameInfoManager.CreateInstance().coinAmount >= 10)
            {
                GameInfoManager.CreateInstance().SpendCoins(10);

                if (TipsOnRejoined != null)
                {
                    TipsOnRejoined();
                }
                return;
            }
            else {
                CommonTipUI.Instance.ShowLevelRushRejoinTip(TipsOnRejoined);
            }
        }
        else
        {
            CommonTipUI.Instance.ShowLevelRushRejoinTip(TipsOnRejoined);
        }
    }

    void OnClickWatchVideo()
    {
        SoundControl.Instance.PlayButtonClick();

        // The handlers are added before ShowVideo so the result reaches VideoReward or
        // VideoRewardFailed; the callback passed to ShowVideo does nothing.
        AdManager.rewardVideoFinishedHandler += VideoReward;
        AdManager.rewardVideoFailedHandler += VideoRewardFailed;
        QMonoSingleton<AdManager>.Instance().ShowVideo(delegate (string tag)
        {
        });
    }

    void VideoReward(string tag)
    {
        // Unlike OnClose, this dismisses the dialog at once without waiting for the hide
        // animation.
        if (TipsOnRejoined != null)
        {
            TipsOnRejoined();
        }

        AdManager.rewardVideoFinishedHandler -= VideoReward;
        AdManager.rewardVideoFailedHandler -= VideoRewardFailed;

        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");

        DialogUIManager.Instance.DismissUI(this);
    }

    void VideoRewardFailed(string tag)
    {
        Debug.Log("LevelRushRejoinUI: Rejoin VideoRewardFailed");
        // On failure only the handlers are removed, and the dialog stays open with its buttons
        // active.
        AdManager.rewardVideoFinishedHandler -= VideoReward;
        AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
    }
}
