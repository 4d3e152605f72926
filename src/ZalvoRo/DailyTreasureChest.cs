/*
 * Runs a treasure-chest dialog. The chest drops in, then the title and buttons fly in. Watching a
 * reward video draws one random prize, plays the chest-opening sequence and switches to a result
 * view with a claim button. Close, claim and the Escape key all play fly-off animations and then
 * ask DialogUIManager to dismiss the dialog. The ad event subscriptions are removed on success, on
 * failure and in OnDestroy.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalvoRo
{
public class DailyTreasureChest : BaseTipUI
{
    private Transform content;
    private Transform title;
    private Transform btnContent;
    private Transform luckyText;

    private Button closeBtn;
    private Button watchVideoBtn;
    private Button claimBtn;

    private Image rewardShine;
    private Image getShine;

    private Transform jewelBox;
    private Image jewelBoxImage;
    private Transform jewelBoxAni;

    private Transform getJewelBox;
    private Transform getGiftDetails;
    private Image getGiftProp;
    private Text getGiftNum;

    private Transform fireWorks;

    /// <summary>
    /// Both values are degrees per second. getShine is a child of rewardShine, so on screen it
    /// turns at both rates combined, 10 degrees per second.
    /// </summary>
    private float rewardShineRotateSpeed = 5;
    private float getShineRotateSpeed = 5;

    /// <summary>
    /// Blocks Escape during the chest-opening sequence; SwitchDisplayView sets it back to true.
    /// </summary>
    private bool isCanClickBack = true;

    private void Awake()
    {
        content = transform.Find("Content");
        title = content.Find("Title");
        btnContent = content.Find("BtnContent");
        luckyText = content.Find("LuckyText");
        closeBtn = content.Find("CloseButton").GetComponent<Button>();
        watchVideoBtn = btnContent.Find("WatchVideoButton").GetComponent<Button>();
        claimBtn = btnContent.Find("ClaimButton").GetComponent<Button>();

        rewardShine = content.Find("GiftImage/RewardShine").GetComponent<Image>();
        getShine = rewardShine.transform.Find("GetShine").GetComponent<Image>();

        jewelBox = content.Find("GiftImage/JewelBox");
        jewelBoxImage = jewelBox.Find("JewelBoxImage").GetComponent<Image>();
        jewelBoxAni = jewelBox.Find("Jewelbox");

        getJewelBox = content.Find("GiftImage/GetJewelBox");
        getGiftDetails = getJewelBox.Find("GetGiftDetails");
        getGiftProp = getGiftDetails.GetComponentInChildren<Image>();
        getGiftNum = getGiftDetails.GetComponentInChildren<Text>();

        fireWorks = getJewelBox.Find("Fireworks");
    }

    // Use this for initialization
    void Start()
    {
        closeBtn.onClick.AddListener(OnClickBackBtn);
        watchVideoBtn.onClick.AddListener(OnClickWatchVideo);
        claimBtn.onClick.AddListener(OnClickBackBtn);
        StartCoroutine(MakeRewardShineRotate());
        StartCoroutine(PlayTitleAndBtnAni());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isCanClickBack)
        {
            OnClickBackBtn();
        }
    }

    private void OnDestroy()
    {
        AdManager.rewardVideoFinishedHandler -= VideoReward;
        AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
        GameInfoManager.CreateInstance().ExpendCoinsChangedEvent(true, null);
    }

    public override void Dismiss()
    {
        base.Dismiss();
        // Destroying the object also runs OnDestroy, which drops the ad subscriptions.
        Destroy(gameObject);
    }

    private void OnClickBackBtn()
    {
        SoundControl.Instance.PlayButtonClick();
        StartCoroutine(DelayOnCloseButtonClick());
    }

    private IEnumerator MakeRewardShineRotate()
    {
        // The loop ends once the dialog is deactivated, which stops the rotation.
        while (gameObject != null && gameObject.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
            RectTransform rewardShineRect = rewardShine.GetComponent<RectTransform>();
            rewardShineRect.localEulerAngles = rewardShineRect.localEulerAngles - new Vector3(0, 0, rewardShineRotateSpeed * Time.deltaTime);

            RectTransform getShineRect = getShine.GetComponent<RectTransform>();
            getShineRect.localEulerAngles = getShineRect.localEulerAngles - new Vector3(0, 0, getShineRotateSpeed * Time.deltaTime);
        }
    }

    private IEnumerator PlayJewelBoxAni()
    {
        // Timeline: fly-off now, shake after 0.3 s, chest opened 1.1 s later, result view 0.3 s
        // after that, about 1.7 s in all.
        isCanClickBack = false;
        closeBtn.gameObject.SetActive(false);
        PlayTitleAndBtnFlyOffAni();
        yield return new WaitForSeconds(0.3f);
        watchVideoBtn.gameObject.SetActive(false);
        jewelBoxImage.GetComponent<Animator>().Play("DailyTreasureChestShake");
        yield return new WaitForSeconds(1.1f);
        jewelBoxImage.gameObject.SetActive(false);
        jewelBoxAni.gameObject.SetActive(true);
        SoundControl.Instance.PlayJewelOpen();
        yield return new WaitForSeconds(0.3f);
        SwitchDisplayView(false);
        yield break;
    }

    private IEnumerator PlayTitleAndBtnAni()
    {
        jewelBoxImage.GetComponent<Animator>().Play("DailyTreasureChestDropDown");
        yield return new WaitForSeconds(0.3f);
        SwitchDisplayView(true);
        yield break;
    }

    private IEnumerator DelayOnCloseButtonClick()
    {
        PlayTitleAndBtnFlyOffAni();
        // The 0.5 s wait lets the fly-off animations play before the dialog is dismissed.
        yield return new WaitForSeconds(0.5f);
        DialogUIManager.Instance.DismissUI(this);
        yield break;
    }

    private void PlayTitleAndBtnFlyOffAni()
    {
        title.GetComponent<Animator>().Play("DailyTreasureChestTitleFlyOff");
        btnContent.GetComponent<Animator>().Play("DailyTreasureChestBtnFlyOff");
        if (luckyText.gameObject.activeInHierarchy)
        {
            luckyText.GetComponent<Animator>().Play("DailyTreasureChestTextFlyOff");
        }
    }

    private void SwitchDisplayView(bool isMainView)
    {
        luckyText.gameObject.SetActive(isMainView);
        claimBtn.gameObject.SetActive(!isMainView);
        watchVideoBtn.gameObject.SetActive(isMainView);
        jewelBox.gameObject.SetActive(isMainView);
        getJewelBox.gameObject.SetActive(!isMainView);
        // Fireworks follow the result view's actual visibility in the hierarchy.
        fireWorks.gameObject.SetActive(getJewelBox.gameObject.activeInHierarchy);
        if (!isMainView)
        {
            // The prize details grow to twice their size over 1.5 s, only in the result view.
            getGiftDetails.DOScale(new Vector3(2f, 2f, 2f), 1.5f).SetEase(Ease.OutExpo).Play();
        }
        title.GetComponent<Animator>().Play("DailyTreasureChestTitleFly");
        btnContent.GetComponent<Animator>().Play("DailyTreasureChestBtnFly");
        if (luckyText.gameObject.activeInHierarchy)
        {
            luckyText.GetComponent<Animator>().Play("DailyTreasureChestTextFly");
        }
        isCanClickBack = true;
    }

    private void OnClickWatchVideo()
    {
        // Removing before adding keeps repeated clicks from stacking duplicate handlers.
        AdManager.rewardVideoFinishedHandler -= VideoReward;
        AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
        AdManager.rewardVideoFinishedHandler += VideoReward;
        AdManager.rewardVideoFailedHandler += VideoRewardFailed;
        QMonoSingleton<AdManager>.Instance().ShowVideo((tag)=> {
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_CLICK_LUCKY_CHEST);
        });

        SoundControl.Instance.PlayButtonClick();
    }

    private void VideoReward(string tag)
    {
        GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REWARD_LUCKY_CHEST);
        RandomGetProp();
        StartCoroutine(PlayJewelBoxAni());
        // The handlers are dropped after one result, so later videos do not open the chest again.
        AdManager.rewardVideoFinishedHandler -= VideoReward;
        AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
    }

    private void VideoRewardFailed(string tag)
    {
        Debug.Log("DailyTreasureChest: Lucky chest VideoRewardFailed");
        AdManager.rewardVideoFinishedHandler -= VideoReward;
        AdManager.rewardVideoFailedHandler -= VideoRewardFailed;
        
    }

    private void RandomGetProp()
    {
        // The integer overload excludes the upper bound, so randomIndex is 1 to 11.
        int randomIndex = Random.Range(1, 12);
        int propIndex;
        if (randomIndex >= 1 && randomIndex <= 3)
        {
            propIndex = 1;
            // Values 1–3 give 5, 10 or 15 coins, each shown with prop image 1.
            getGiftNum.text = " x" + (randomIndex * 5);
            GameInfoManager.CreateInstance().AddCoinsWithEvent((randomIndex * 5));
        }
        else
        {
            // Values 4–11 map to prop images 2–9. For example, 7 gives image 5 and one tool; 11
            // gives image 9 and one hour of unlimited lives.
            propIndex = randomIndex - 2;
            if (randomIndex == 11)
            {
                getGiftNum.text = " 1h";

                DottingUtils.GetInstance().AddUnlimitedLives(1);
            }
            else
            {
                getGiftNum.text = " x1";
                // The prop number is converted to a local tool key before one unit is added.
                int key = PropsPriceToLocalUtil.ServerToLocal(propIndex.ToString());
                GameInfoManager.CreateInstance().AddTools(key.ToString(), 1);
            }
        }
        getGiftProp.sprite = StoreImage._instance.GetPropsImage(propIndex);
    }
}
}
