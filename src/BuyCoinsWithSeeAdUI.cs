/*
 * Runs a tip panel that offers 20 coins for watching a rewarded video ad, or shows a no-ad button
 * that only raises a toast. Show chooses which button is visible and attaches the static AdManager
 * handlers. The coins are granted, the handlers detached and the panel hidden when a video
 * finishes, or when Update sees AdManager.rewardVideoFinishedHandlerisNull set. Closing plays a
 * hide animation first and detaches the handlers after it.
 */
using ZalvoRo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyCoinsWithSeeAdUI : BaseTipUI
{
    public Button getCoinsBtnBySeeAdVideo;

    public Button closeButton;

    public Button noAdButton;

    //The object on the UIScene which used to get the clicked action
    public GameObject buttonBehindView;

    public GameObject tipCanvasAnimObject;

    private void Start()
    {
        getCoinsBtnBySeeAdVideo.onClick.AddListener(OnSeeVideoButtonClick);
        closeButton.onClick.AddListener(OnCloseButtonClick);
        noAdButton.onClick.AddListener(noAdButtonClick);
        // Whatever invokes OnBackClick gets the same animated close as the close button.
        OnBackClick = OnCloseButtonClick;

        // Removing before adding keeps exactly one subscription even when both Start and Show run
        // for this object.
        AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
        AdManager.rewardVideoFinishedHandler += rewardVideoFinished;
        AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
        AdManager.rewardVideoFailedHandler += rewardVideoFailed;
    }

    private void OnDestroy()
    {
        AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
        AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
    }

    void OnCloseButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();
        StartCoroutine(DelayOnCloseButtonClick());
    }

    IEnumerator DelayOnCloseButtonClick() 
    {
        tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
        // The panel is deactivated only after the hide animation has had this long to play.
        yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
        
        gameObject.SetActive(false);

        // Show attaches the handlers again when this object is shown again.
        AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
        AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
    }

    void noAdButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();
        AndroidMethodUtil.ShowVideoCannotSeeToast();
    }

    void OnSeeVideoButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();
        // The callback passed here does nothing; the coins come through rewardVideoFinished
        // instead.
        AdManager.Instance().ShowVideo((tag) => { });
    }

    void rewardVideoFinished(string tag)
    {
        SoundControl.Instance.PlayGetCoins();
        GameInfoManager.CreateInstance().AddCoins(20);
        // Detaching right after paying means a further finish event cannot pay this panel again
        // until Show reattaches the handlers.
        AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
        AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
        gameObject.SetActive(false);
    }

    void rewardVideoFailed(string tag)
    {
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
        AdManager.rewardVideoFinishedHandler += rewardVideoFinished;
        AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
        AdManager.rewardVideoFailedHandler += rewardVideoFailed;
        buttonBehindView.gameObject.SetActive(true);
        // The video button appears only when an ad is ready and NotReachableNetWork returns false;
        // if either check fails, the no-ad button appears instead.
        if (HasRewardAd() && !CommonUtil.NotReachableNetWork())
        {
            noAdButton.gameObject.SetActive(false);
            getCoinsBtnBySeeAdVideo.gameObject.SetActive(true);
        }
        else
        {
            noAdButton.gameObject.SetActive(true);
            getCoinsBtnBySeeAdVideo.gameObject.SetActive(false);
        }
    }

    private bool HasRewardAd()
    {
        return AdManager.Instance().IsRewardVideoReady();
    }

    private void Update()
    {
        // Clearing the static flag before paying makes each raise of the flag pay once. This
        // happens only while the object is active, because Update does not run otherwise.
        if (AdManager.rewardVideoFinishedHandlerisNull)
        {
            AdManager.rewardVideoFinishedHandlerisNull = false;
            rewardVideoFinished(null);
        }
        
    }
}
