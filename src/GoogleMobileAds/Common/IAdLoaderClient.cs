/*
 * Internal client contract that loads ads from a request and raises events when a load fails or a
 * custom native template ad loads.
 */
using GoogleMobileAds.Api;

using System;

namespace GoogleMobileAds.Common
{
    internal interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
