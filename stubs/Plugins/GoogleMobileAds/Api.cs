// Stands in for the parts of the Google Mobile Ads Unity plugin 3.x (GoogleMobileAds.Api) that
// src/GoogleMobileAds lacks. Loading succeeds on the next frame (OnAdLoaded); showing plays
// through: the opening events at once, the reward and OnAdClosed on the next frame, as the SDK
// raises them after the ad. A destroyed ad raises nothing. Banner loads, shows and hides and the
// ads shown are recorded in AdCalls.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        private bool destroyed;
        private bool hidden;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public bool isLoaded { get; private set; }

        // For tests: the banner is on screen (loaded, not hidden, not destroyed).
        public bool IsShowing
        {
            get { return isLoaded && !hidden && !destroyed; }
        }

        public void LoadAd(AdRequest request)
        {
            AdCalls.Calls.Add("admob banner requested");
            PluginFrame.Next(() =>
            {
                if (!destroyed)
                {
                    isLoaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Show()
        {
            AdCalls.Calls.Add("admob banner shown");
            hidden = false;
        }

        public void Hide()
        {
            AdCalls.Calls.Add("admob banner hidden");
            hidden = true;
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }

    public class InterstitialAd
    {
        private bool loading;
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
        }

        // A load while one is under way is not repeated.
        public void LoadAd(AdRequest request)
        {
            if (loading)
            {
                return;
            }
            loading = true;
            PluginFrame.Next(() =>
            {
                loading = false;
                if (!destroyed)
                {
                    loaded = true;
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        // An ad shows once; a new load is needed for the next one.
        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            loaded = false;
            AdCalls.Calls.Add("admob interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            PluginFrame.Next(() =>
            {
                if (!destroyed)
                {
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Destroy()
        {
            destroyed = true;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private bool loading;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        static RewardBasedVideoAd()
        {
            EngineHost.ResetHooks += () => instance = null;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        // A load while one is under way is not repeated.
        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (loading)
            {
                return;
            }
            loading = true;
            PluginFrame.Next(() =>
            {
                loading = false;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // The video plays to its end: opening and start at once, then the reward and the close.
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            AdCalls.Calls.Add("admob video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            PluginFrame.Next(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = string.Empty, Amount = 0 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
