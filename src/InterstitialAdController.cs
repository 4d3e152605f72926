/*
 * Decides when a non-paying player gets an AdMob interstitial and shows it, using a level counter
 * and a random target that are both stored through ArchiveManager. RequestInterstitalAd advances
 * the stored counter and asks AdManager to load an ad only when NeedRequestAd agrees.
 * ShowInterstitialAd then tries to show the ad and always runs one caller callback, whether or not
 * an ad appeared. On a successful show the counter resets to 0 and a new target of 2 or 3 is
 * drawn. AdManager events update the loaded flags and log clicks, but the closing callback does
 * not wait for the close event.
 */
using UnityEngine;
using System;
using ZalvoRo;

public class InterstitialAdController : MonoBehaviour
{
    #region singletom
    /// <summary>
    /// Lazily created singleton; it stays null until Instance is first read.
    /// </summary>
    private static InterstitialAdController m_Instance;
    public static InterstitialAdController Instance
    {
        get
        {
            // The first read creates a new GameObject, adds this component to it and keeps that
            // component as the shared instance.
            if (m_Instance == null)
            {
                GameObject objectAdmob = new GameObject("AdmobInterstitialAd");
                objectAdmob.AddComponent<InterstitialAdController>();
                m_Instance = objectAdmob.GetComponent<InterstitialAdController>();
                // The object is handed to DontDesotyObjs, so later reads return the same
                // controller rather than building another.
                DontDesotyObjs.GetInstance().AddObj(objectAdmob);
            }
            return m_Instance;
        }
    }
    #endregion
    #region behaviour
    /// <summary>
    /// Holds the callback of the latest show attempt; DoWork invokes it, and every new show
    /// replaces it.
    /// </summary>
    VoidDelegate OnAdClosed;   //广告关闭后处理的内容

    /// <summary>
    /// AdManager events are subscribed in Start, not at creation, so the handlers are attached from
    /// the first frame this object runs.
    /// </summary>
    private void Start()
    {
        AdManager.admobInterstitialLoadedHandler += InterstitialLoaded;
        AdManager.admobInterstitialFailedToLoadHandler += InterstitialFailedToLoad;
        AdManager.admobInterstitialClosedHandler += ADInterstitialClosed;
        AdManager.admobInterstitialLeaveAppHandler += this.ADInterstitialLeaved;
    }
    /// <summary>
    /// Removes the same four handlers so the static AdManager events hold no reference to a
    /// destroyed controller.
    /// </summary>
    private void OnDestroy()
    {
        AdManager.admobInterstitialLoadedHandler -= InterstitialLoaded;
        AdManager.admobInterstitialFailedToLoadHandler -= InterstitialFailedToLoad;
        AdManager.admobInterstitialClosedHandler -= ADInterstitialClosed;
        AdManager.admobInterstitialLeaveAppHandler -= this.ADInterstitialLeaved;
    }

    /// <summary>
    /// 是否需要请求广告
    /// </summary>
    bool NeedRequestAd(int currentLevelId, int highestLevel)
    {
        // Checks run in order: a buyer (BuySign "1") never gets an ad; highest level 15 or more
        // always qualifies; the two fixed level pairs qualify; otherwise, above level 5, the
        // stored counter must equal the target.
        bool needRequest = false;
        if (UserManager.Instance.BuySign.Equals("1"))
        {
            needRequest = false;
            Debug.Log("RequestInterstitalAd can not do ,该用户是购买用户");
        }
        else
        {
            // Any player whose highest passed level is at least 15 gets a request on every call,
            // and the counter is not consulted.
            if (highestLevel >= 15)
            {
                needRequest = true;
                Debug.Log("RequestInterstitalAd can Request ,该用户不是购买用户，最高过关解锁关卡是15以上了 highestLevel=" + highestLevel);
            }
            else if ((highestLevel == 14 && currentLevelId == 15) || (highestLevel == 5 && currentLevelId == 6))
            {
                // Covers playing level 15 with 14 passed, and level 6 with 5 passed. With 14
                // passed and any other level, the code falls through to the counter branch.
                needRequest = true;
                Debug.Log("RequestInterstitalAd can Request ,该用户不是购买用户，正在玩 " + currentLevelId + "关卡");
            }
            else if (highestLevel > 5)
            {
                // Treats a missing "PlayedLevelCounts" entry (an empty string) as 0.
                int playedLevelCount = int.Parse(ArchiveManager.GetString("PlayedLevelCounts") == string.Empty ? "0" : ArchiveManager.GetString("PlayedLevelCounts"));
                int nextShowAdNumber = NextShowAdNumber;
                // A target of 0 means none has been drawn yet, so one is drawn and saved here
                // before the comparison.
                if (nextShowAdNumber == 0)
                {
                    nextShowAdNumber = NextShowAdNumber = getRandomNumber();
                }
                Debug.Log("NeedRequestAd playedLevelCount =" + playedLevelCount + "   NextShowAdNumber=" + nextShowAdNumber);
                // Needs an exact match. Example: target 3 with the counter at 2 gives no request;
                // after one more level the counter reads 3 and a request is made.
                if (playedLevelCount == nextShowAdNumber)
                {
                    needRequest = true;
                    Debug.Log("RequestInterstitalAd can Request ,该用户不是购买用户，正好到随机的可播放关卡了");
                }
                else
                {

                    needRequest = false;
                    Debug.Log("RequestInterstitalAd can Request ,该用户不是购买用户，正好不在随机的可播放关卡，正在等待下次机会");
                }
            }
            else
            {
                needRequest = false;
                Debug.Log("RequestInterstitalAd can Request ,该用户不是购买用户，不符合关卡条件");
            }
        }
        return needRequest;
    }

    //第几关卡需要显示广告的关卡
    public int NextShowAdNumber
    {
        // An empty stored value reads as 0, which NeedRequestAd and RequestInterstitalAd treat as
        // "no target yet".
        get
        {
            int number = int.Parse(ArchiveManager.GetString("NextShowAdLevel") == string.Empty ? "0" : ArchiveManager.GetString("NextShowAdLevel"));
            return number;
        }
        set
        {
            ArchiveManager.SetString("NextShowAdLevel", value.ToString());

        }

    }



    int getRandomNumber()
    {
        // Unity's integer Range excludes the maximum, so the result is 2 or 3.
        int number = UnityEngine.Random.Range(2, 4);
        Debug.Log("getRandomNumber = " + number);
        return number;
    }

    /// <summary>
    /// 请求广告
    /// </summary>
    public void RequestInterstitalAd(int currentLevelId)
    {
        // The highest passed level controls both whether the counter advances and whether an ad is
        // requested.
        int highestLevelId = GameInfoManager.CreateInstance().highestPassedLevel;

        //记录关卡数据
        //过滤不需要展示广告的关卡
        if (highestLevelId >= 6 && highestLevelId < 15)
        {
            //高于第6关的关卡才有可能展示广告
            int playCounts = int.Parse(ArchiveManager.GetString("PlayedLevelCounts") == string.Empty ? "0" : ArchiveManager.GetString("PlayedLevelCounts"));
            // The counter only moves while the highest level is 6 through 14, and it is capped at
            // a nonzero target. Example: target 3 with the counter at 3 stays 3. If the last ad
            // was never shown, every later level keeps matching and keeps requesting until a show
            // resets the counter.
            if (NextShowAdNumber != 0 && playCounts >= NextShowAdNumber)
            {
                ArchiveManager.SetString("PlayedLevelCounts", NextShowAdNumber.ToString());
            }
            else
            {
                ArchiveManager.SetString("PlayedLevelCounts", (playCounts + 1).ToString());
            }

            Debug.Log("RequestInterstitalAd set playedLevelCount + 1, set value=" + ArchiveManager.GetString("PlayedLevelCounts"));
        }
        //判断是否请求本次广告
        if (!NeedRequestAd(currentLevelId, highestLevelId))
        {
            Debug.Log("RequestInterstitalAd can not do ,NeedRequestAd is false");
            return;
        }

        // This only asks AdManager to load an ad; showing it is left to ShowInterstitialAd.
        RequestAdmobAd();
    }

    /// <summary>
    /// 显示广告
    /// </summary>
    /// <param name="onAdClose">广告结束后需要做的</param>
    public void ShowInterstitialAd(VoidDelegate onAdClose, VoidDelegate onNoAd = null)
    {
        // Returns false when the player is a buyer or AdManager reports that no ad was shown.
        bool isSuccess = ShowAdmobInterstitalAd(onAdClose);
        if (!isSuccess)
        {
            if (onNoAd != null)
            {
                onNoAd(); //如果没有去到广告，就执行传入广告
            }
            else
            {
                // ShowAdmobInterstitalAd has already stored onAdClose, so with no onNoAd the close
                // callback still runs even though no ad appeared.
                DoWork();
            }
        }
    }


    /// <summary>
    /// Set by the load and fail handlers. In the code shown it is only logged and never gates
    /// showing.
    /// </summary>
    bool isAdmobLoaded;
    bool isFbLoaded;

    void RequestAdmobAd()
    {
        AdManager.Instance().RequestAdmobInterstitial();
    }
    bool ShowAdmobInterstitalAd(VoidDelegate onAdClose)
    {
        // The callback is stored before the buyer check, so the failure path in ShowInterstitialAd
        // can still reach it through DoWork.
        OnAdClosed = onAdClose;
        bool hasShow = false;
        // Buyers skip AdManager entirely, and hasShow stays false.
        if (!UserManager.Instance.BuySign.Equals("1"))
        {
            hasShow = AdManager.Instance().ShowAdmobInterstitial();
        }
        if (hasShow)
        {
            // Each shown ad re-arms the one-time click report in ADInterstitialLeaved.
            isClicked = false;
            Debug.Log("InterstitialAdController ShowAdmobInterstitial");
            // Restarts the cycle: the counter goes to 0 and a fresh target of 2 or 3 levels is
            // saved.
            ArchiveManager.SetString("PlayedLevelCounts", "0");
            NextShowAdNumber = getRandomNumber();
            // The per-scene view count in GameInfoManager only grows once the highest passed level
            // is 6 or more.
            if (NeedSaveSeeAdCount()) //需要记录数据
            {
                GameInfoManager.CreateInstance().GameSceneSeeInterstitalAdCount = GameInfoManager.CreateInstance().GameSceneSeeInterstitalAdCount + 1;
                Debug.Log("set new count , set SeeInterstitalAdCount=" + GameInfoManager.CreateInstance().GameSceneSeeInterstitalAdCount);
            }

            // The callback runs as soon as the show call succeeds, not when the ad is closed.
            DoWork();
            return true;
        }
        else
        {
            Debug.Log("InterstitialAdController ShowAdmobInterstitial ad is null isAdmobLoaded=" + isAdmobLoaded);
            return false;
        }
    }

    /// <summary>
    /// Only logs; the closing callback has already run from ShowAdmobInterstitalAd.
    /// </summary>
    void ADInterstitialClosed()
    {
        Debug.Log("InterstitialAdController ADInterstitialClosed . isdoThing -------------");
    }
    /// <summary>
    /// Static, so the "already clicked" state is shared by every instance and by the Facebook click
    /// handler.
    /// </summary>
    static bool isClicked = false;
    void ADInterstitialLeaved()
    {
        if (!isClicked)
        {
            // Sends at most one click event per shown ad, even if the app is left several times.
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_AD_CLICKS, GaAnalyticsV4.ACTION_STOPAD_Admob_CLICK, string.Empty);
            isClicked = true;
        }
    }

    void DoWork()
    {
        Debug.Log("InterstitialAdController ADInterstitialClosed . isdoThing -------------=do work ");
        if (OnAdClosed != null)
        {
            OnAdClosed();
        }
    }

    void InterstitialFailedToLoad()
    {
        Debug.Log("[AdManager] HandleInterstitialFailed event failed to load isAdmobLoaded=" + isAdmobLoaded);
        isAdmobLoaded = false;
    }

    void InterstitialLoaded()
    {
        Debug.Log("[AdManager] HandleInterstitialLoaded event loaded isAdmobLoaded=" + isAdmobLoaded);
        isAdmobLoaded = true;
    }

    bool NeedSaveSeeAdCount()
    {
        // Level 6 is the same threshold at which RequestInterstitalAd starts counting levels.
        if (GameInfoManager.CreateInstance().highestPassedLevel >= 6)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region  //facebook的请求
    void RequestFbAd()
    {
        AdManager.Instance().RequestFaceBookInterstitalAd();
        // The flag is cleared after the load request, so a Facebook ad counts as ready only once
        // FbInterstitialLoaded sets it again.
        isFbLoaded = false;
    }
    bool ShowFbInterstitialAd(VoidDelegate onAdClose)
    {
        OnAdClosed = onAdClose;
        bool hasShow = AdManager.Instance().ShowFbInterstitialAd();
        // Needs both AdManager's report and a loaded flag; on success it resets the counter and
        // target just as the AdMob path does.
        if (hasShow && isFbLoaded)
        {
            Debug.Log("fb ad not null, use before data to show");
            ArchiveManager.SetString("PlayedLevelCounts", "0");
            NextShowAdNumber = getRandomNumber();
            Debug.Log("ShowFbInterstitialAd set value=0");
            DoWork();
            return true;
        }
        else
        {
            Debug.Log("fb no ad , do work");
            return false;
        }
    }
    void FbInterstitialFailedToLoad()
    {
        Debug.Log("[AdManager] FB HandleInterstitialFailed event failed to load");
        isFbLoaded = false;
    }
    void FbInterstitialLoaded()
    {
        Debug.Log("[AdManager] FB HandleInterstitialLoaded event loaded");
        isFbLoaded = true;
    }

    void FbInterstitialClicked()
    {
        Debug.Log("[AdManager] FB HandleInterstitialClicked event loaded");
        // Uses the same static isClicked guard as the AdMob handler, with a Facebook category and
        // action.
        if (!isClicked)
        {
            GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FBAD_CLICKS, GaAnalyticsV4.ACTION_STOPAD_FB_CLICK, string.Empty);
            isClicked = true;
        }
    }

    void FbInterstitialClosed()
    {
        Debug.Log("[AdManager] FB HandleInterstitialClosed event loaded");
    }
    #endregion
}
