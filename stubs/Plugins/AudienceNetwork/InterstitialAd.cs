// Stands in for the Facebook Audience Network interstitial (AudienceNetwork.InterstitialAd), the
// part src/AudienceNetwork lacks; compiled into the game beside its delegates. LoadAd reports
// InterstitialAdDidLoad on the next frame; Show plays the ad through and reports
// InterstitialAdDidClose on the next frame, recorded in AdCalls. A disposed ad raises nothing.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public sealed class InterstitialAd : IDisposable
    {
        private static int epoch;
        private bool loaded;
        private bool disposed;

        static InterstitialAd()
        {
            EngineHost.ResetHooks += () => epoch++;
        }

        public InterstitialAd(string placementId)
        {
        }

        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad { get; set; }

        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError { get; set; }

        public FBInterstitialAdBridgeCallback InterstitialAdDidClick { get; set; }

        public FBInterstitialAdBridgeCallback InterstitialAdDidClose { get; set; }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            NextFrame(() =>
            {
                loaded = true;
                InterstitialAdDidLoad?.Invoke();
            });
        }

        // True when a loaded ad is shown; an ad shows once.
        public bool Show()
        {
            if (!loaded || disposed)
            {
                return false;
            }
            loaded = false;
            AdCalls.Calls.Add("audience network interstitial shown");
            NextFrame(() => InterstitialAdDidClose?.Invoke());
            return true;
        }

        public void Dispose()
        {
            disposed = true;
        }

        private void NextFrame(Action action)
        {
            int mine = epoch;
            Action once = null;
            once = () =>
            {
                EngineHost.TweenUpdate -= once;
                if (mine == epoch && !disposed)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            };
            EngineHost.TweenUpdate += once;
        }
    }
}
