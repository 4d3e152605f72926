/*
 * Delegate types for ad callbacks. The Google Mobile Ads handlers take the library's event
 * arguments or a Reward, while the interstitial handlers take no arguments at all.
 */
using System;
using GoogleMobileAds.Common;
using GoogleMobileAds.Api;

namespace ZalvoRo
{
    #region Ad
    ///GoogleAd

    public delegate void GoogleMobileAdsInterstitialLoadedHandler(EventArgs args);
    public delegate void GoogleMobileAdsInterstitialFailedToLoadHandler(AdFailedToLoadEventArgs failedArgs);
    public delegate void GoogleMobileAdsRewardLoadedHandler(EventArgs args);
    public delegate void GoogleMobileAdsRewardFailedHandler(AdFailedToLoadEventArgs failedArgs);

    /// <summary>
    /// Receives the Reward itself rather than generic event arguments.
    /// </summary>
    public delegate void GoogleMobileAdsRewardHandler(Reward rewardArgs);
    public delegate void GoogleMobileAdsRewardEventHandler(EventArgs args);
    public delegate void GoogleMobileAdsRewardClosedHandler(EventArgs args);
    /// <summary>
    /// The only delegate here with a return value, a bool.
    /// </summary>
    public delegate bool GoogleMobileAdsStopRetry();

    // Interstitial  
    public delegate void InterstitialLoadedHandler();
    public delegate void InterstitialFailedToLoadHandler();
    public delegate void InterstitialOpenHandler();
    public delegate void InterstitialClosedHandler();
    public delegate void InterstitialLeaveAppHandler();
    #endregion
}
