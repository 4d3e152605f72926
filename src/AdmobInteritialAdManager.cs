/*
 * Holds one interstitial ad for app start and one for app quit, and sends each load or show
 * request to the holder for that placement. A load is asked for only when that holder is not
 * loaded, and the load handler is added to it each time. A failed load makes the handler destroy
 * that holder's ad and request again, with a separate retry cap for each placement. Only the quit
 * counter can be reset from outside.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using ZalvoRo;

public class AdmobInteritialAdManager : QMonoSingleton<AdmobInteritialAdManager>
{

    public IntersitialAdAdmob StartAd;
    public IntersitialAdAdmob QuitAd;

    /// <summary>
    /// Retry count for the quit placement, reset by SetRetryRestart and read by
    /// GetCurrentRetryCount.
    /// </summary>
    private int RetryIndex = 0;
    /// <summary>
    /// Retry count for the start placement; nothing here resets it.
    /// </summary>
    private int RetryIndexStart = 0;
    #region unity methods
    void Start()
    {

    }

    #endregion

    #region method
    public void RequestAdmobInteritialAd(AdManager.ADShowPlace place)
    {
        if (place == AdManager.ADShowPlace.AppStart)
        {
            if (!StartAd.isLoaded())
            {
                StartAd.LoadAd(AdManager.ADShowPlace.AppStart);
                StartAd.addADLoadDelegate(AdmobInterstitialADEventHandler);
            }
        }
        else if (place == AdManager.ADShowPlace.AppQuit)
        {
            if(!QuitAd.isLoaded()){
                QuitAd.LoadAd(AdManager.ADShowPlace.AppQuit);
                QuitAd.addADLoadDelegate(AdmobInterstitialADEventHandler);
            }
        }
    }
    public void ShowAdmobInteritialAd(AdManager.ADShowPlace place, VoidDelegate onAdClose, VoidDelegate onNoAd, VoidDelegate onAdOpen = null)
    {
        if (place == AdManager.ADShowPlace.AppStart)
        {
            StartAd.ShowAdmobInterstitalAd(place, onAdClose, onNoAd, onAdOpen);
        }
        else if (place == AdManager.ADShowPlace.AppQuit)
        {
            QuitAd.ShowAdmobInterstitalAd(place,onAdClose,onNoAd,onAdOpen);
        }
    }

    #endregion
    #region callback

    void AdmobInterstitialADEventHandler(bool isLoaded,AdManager.ADShowPlace place)
    {

        Debug.Log("AdmobInterstitialADEventHandler  isLoaded="+isLoaded+"   place="+place.ToString()+"  RetryIndex="+RetryIndex+"  RetryIndexStart="+RetryIndexStart);
        if (!isLoaded)
        {
             if (place == AdManager.ADShowPlace.AppQuit)
            {
                // Values 0 through 3 pass, so at most four reloads follow failed quit loads until
                // SetRetryRestart sets the count back to 0.
                if (RetryIndex <= 3)
                {
                    RetryIndex++;
                    QuitAd.OnDestroy();
                    RequestAdmobInteritialAd(AdManager.ADShowPlace.AppQuit);
                }
            }
            if (place == AdManager.ADShowPlace.AppStart)
            {
                // Values 0 through 2 pass, giving at most three reloads for the start placement.
                if (RetryIndexStart <= 2)
                {
                    RetryIndexStart++;
                    StartAd.OnDestroy();
                    RequestAdmobInteritialAd(AdManager.ADShowPlace.AppStart);
                }
            }
        }
    }
    #endregion
    public void SetRetryRestart()
    {
        RetryIndex=0;
    }
    public int GetCurrentRetryCount()
    {
        return RetryIndex;
    }
}
