/*
 * Loads, caches and shows ads from three SDKs: AdMob interstitials, banners and rewarded videos,
 * Audience Network interstitials, and Unity Ads rewarded videos. Each interstitial request keeps a
 * single ad object in a field and does not build another while a usable one is held; closing it,
 * and for the Audience Network ad a failed load, clears the field so the next request starts
 * fresh. SDK callbacks are forwarded to static events or public delegate fields, each checked for
 * null first. Rewarded video tries AdMob first and then Unity Ads, both gated by GameInfoManager's
 * allowance, and reports results through rewardVideoFinishedHandler or rewardVideoFailedHandler
 * with the tag TAG_ADMOB or TAG_UNITY. Start initialises Unity Ads, the AdMob rewarded video and
 * the default banner.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using AudienceNetwork;

namespace ZalvoRo
{
    // used for ad loading , caching, showing of all kinds
    public class AdManager : QMonoSingleton<AdManager>
    {
        /// <summary>
        /// Set to true only when a Unity Ads video finishes while no finished listener is
        /// subscribed. It is reset to false at each Unity Ads show, so other code can poll it to
        /// detect a reward that was earned but not delivered.
        /// </summary>
        public static bool rewardVideoFinishedHandlerisNull = false;
        public enum ADShowPlace
        {
            GameEnd,
            AppStart,
            AppQuit,
            XXX,
        }
        // Facebook

        private AudienceNetwork.InterstitialAd FbInterstital;   //全局变量facebook
        /// <summary>
        /// The fb* events are raised from the Audience Network callbacks further down. The admob*
        /// events reuse the same delegate types and are raised from the AdMob interstitial
        /// callbacks.
        /// </summary>
        public delegate void InterstitialLoadedHandler();
        public static event InterstitialLoadedHandler fbInterstitialLoadedHandler;

        public delegate void InterstitialFailedToLoadHandler();
        public static event InterstitialFailedToLoadHandler fbInterstitialFailedToLoadHandler;

        public delegate void InterstitialClosedHandler();
        public static event InterstitialClosedHandler fbInterstitialClosedHandler;

        public delegate void InterstitialOpenHandler();
        /// <summary>
        /// Raised from HandleFBInterstitialClick, so for the Audience Network ad "open" means a
        /// click.
        /// </summary>
        public static event InterstitialOpenHandler fbInterstitialOpenHandler;

        public delegate void InterstitialLeaveAppHandler();
        public static event InterstitialLeaveAppHandler fbInterstitialLeaveAppHandler;


        public static event InterstitialLoadedHandler admobInterstitialLoadedHandler;

        public static event InterstitialFailedToLoadHandler admobInterstitialFailedToLoadHandler;

        public static event InterstitialClosedHandler admobInterstitialClosedHandler;

        public static event InterstitialOpenHandler admobInterstitialOpenHandler;

        public static event InterstitialLeaveAppHandler admobInterstitialLeaveAppHandler;

        /// <summary>
        /// The one AdMob interstitial. It stays null until the first RequestAdmobInterstitial and
        /// is set back to null by HandleAdmobInterstitialClosed.
        /// </summary>
        private GoogleMobileAds.Api.InterstitialAd interstitial;

        /// <summary>
        /// Used by the AdMob interstitial and by every banner. The rewarded video builds its own
        /// request in CacheAdmobReward.
        /// </summary>
        private AdRequest CreateAdRequest()
        {
            return new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddKeyword("game")

                .Build();
        }

        /// ***********************************************************\
        /// 插屏
        /// ***********************************************************/

        /// <summary>
        /// admob加载插屏
        /// </summary>
        public void RequestAdmobInterstitial()
        {
            string adUnitId = "ADMOB_INTERSTITIAL_APPQUIT_ID";

            // An ad that is already loaded is kept, so calling this again does not throw away a
            // ready ad. An ad that is still loading, or that failed, is replaced by a new one.
            if (interstitial != null && interstitial.IsLoaded())
            {
                Debug.Log("Admob interstiital ad has loaded, can be direct show~");
                return;
            }
            // Handlers are attached before LoadAd so that no load callback can fire before it is
            // subscribed.
            interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
            interstitial.OnAdLoaded += HandleAdmobInterstitialLoaded;
            interstitial.OnAdFailedToLoad += HandleAdmobInterstitialFailedToLoad;
            interstitial.OnAdClosed += HandleAdmobInterstitialClosed;
            interstitial.OnAdOpening += HandleAdmobInterstitialOpen;
            interstitial.OnAdLeavingApplication += HandleAdmobInterstitialLeaveApp;

            interstitial.LoadAd(CreateAdRequest());

            Debug.Log("AdManager RequestAdmobInterstitial------------------------------------------adUnitId=" + adUnitId);

        }
        /// <summary>
        /// admob插屏
        /// </summary>
        public bool ShowAdmobInterstitial()
        {
            Debug.Log("AdManager ShowAdmobInterstitial start");
            // When no ad is loaded this returns false and does not start a load; the caller must
            // call RequestAdmobInterstitial. The two analytics events are sent only after Show has
            // been called.
            if (interstitial != null && interstitial.IsLoaded())
            {
                Debug.Log("AdManager ShowAdmobInterstitial IsLoaded");
                interstitial.Show();
                AppsFlyerControl.Instance.TrackEvent(
                    "EndGame_Interstitial Admob Ad Show",
                    string.Empty);
                GaAnalyticsV4.SendGAData(
                    GaAnalyticsV4.CATEGORY_AD_IMPRESSIONS,
                    GaAnalyticsV4.ACTION_STOPAD_Admob_SHOW, string.Empty);
                return true;
            }
            else
            {
                Debug.Log("AdManager ShowAdmobInterstitial Not Loaded ad is null");
            }
            return false;
        }

        /// <summary>
        /// Each of these forwarders checks the static event for null, so raising with no listeners
        /// does nothing.
        /// </summary>
        private void HandleAdmobInterstitialLoaded(object sender, EventArgs args)
        {
            if (admobInterstitialLoadedHandler != null)
            {
                admobInterstitialLoadedHandler();
            }
        }
        private void HandleAdmobInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            if (admobInterstitialFailedToLoadHandler != null)
            {
                admobInterstitialFailedToLoadHandler();
            }
        }
        private void HandleAdmobInterstitialClosed(object sender, EventArgs args)
        {
            if (admobInterstitialClosedHandler != null)
            {
                admobInterstitialClosedHandler();
            }
            // The field is cleared after the listeners run, so the next RequestAdmobInterstitial
            // builds a new ad instead of returning early on a spent one.
            interstitial = null;
        }
        private void HandleAdmobInterstitialOpen(object sender, EventArgs args)
        {
            if (admobInterstitialOpenHandler != null)
            {
                admobInterstitialOpenHandler();
            }
        }
        private void HandleAdmobInterstitialLeaveApp(object sender, EventArgs args)
        {
            // The click is tracked before the listeners are raised, whether or not any listener is
            // subscribed.
            AppsFlyerControl.Instance.TrackEvent(
                    "EndGame_Interstitial Admob Ad Click",
                    string.Empty);
            if (admobInterstitialLeaveAppHandler != null)
            {
                admobInterstitialLeaveAppHandler();
            }
        }

        /// <summary>
        /// Handlers are removed before Destroy and Dispose so that SDK callbacks stop reaching this
        /// component. Only the two interstitials are released here.
        /// </summary>
        void OnDestroy()
        {
            if (interstitial != null)
            {
                interstitial.OnAdLoaded -= HandleAdmobInterstitialLoaded;
                interstitial.OnAdFailedToLoad -= HandleAdmobInterstitialFailedToLoad;
                interstitial.OnAdClosed -= HandleAdmobInterstitialClosed;
                interstitial.OnAdOpening -= HandleAdmobInterstitialOpen;
                interstitial.OnAdLeavingApplication -= HandleAdmobInterstitialLeaveApp;
                interstitial.Destroy();
            }

            // The same delegate types and methods are used as in RequestFaceBookInterstitalAd, so
            // these removals match the earlier subscriptions.
            if (FbInterstital != null)
            {
                FbInterstital.InterstitialAdDidLoad -= new AudienceNetwork.FBInterstitialAdBridgeCallback(HandleFBInterstitialLoaded);
                FbInterstital.InterstitialAdDidFailWithError-= new AudienceNetwork.FBInterstitialAdBridgeErrorCallback(HandleFBInterstitialFailedToLoad);
                FbInterstital.InterstitialAdDidClick -= new AudienceNetwork.FBInterstitialAdBridgeCallback(HandleFBInterstitialClick);
                FbInterstital.InterstitialAdDidClose -= new AudienceNetwork.FBInterstitialAdBridgeCallback(HandleFBInterstitialClosed);


            }

            if (FbInterstital != null)
            {
                FbInterstital.Dispose();
            }
        }

        /// ***********************************************************\
        /// 激励视频
        /// ***********************************************************/
        public delegate void RewardVideoFailedHandler(string adtype);
        /// <summary>
        /// Both reward events receive TAG_ADMOB or TAG_UNITY, so a listener can tell which network
        /// served the video.
        /// </summary>
        public delegate void RewardVideoFinishedHandler(string adtype);
        public static event RewardVideoFailedHandler rewardVideoFailedHandler;
        public static event RewardVideoFinishedHandler rewardVideoFinishedHandler;

        // unity Ad
        private const string UnityAdGameId = "UNITY_ADS_GAME_ID";       //游戏在Unity后台配置的 ID 
        /// <summary>
        /// The Unity Ads placement used by every readiness check and show call.
        /// </summary>
        private const string UNITY_REWARD_ID = "rewardedVideo001";

        /// <summary>
        /// ShowVideo, IsRewardVideoReady and IsUnityAdRewardVideoReady check willPlayRewardVideo
        /// before showing anything. PlayedRewardVideoOnce is called after each video that counts as
        /// completed.
        /// </summary>
        private GameInfoManager manager = GameInfoManager.CreateInstance();

        public const string TAG_ADMOB = "admob";
        public const string TAG_UNITY = "unity";

        /// <summary>
        /// Order matters: Unity Ads is initialised before anything asks Advertisement.IsReady.
        /// InitAdmobReward also starts the first rewarded load.
        /// </summary>
        void Start()
        {
            InitLanguage.SetAllFont();
            // The second argument is Unity Ads' test-mode flag, passed here as false.
            Advertisement.Initialize(UnityAdGameId, false);
            // 修正，测试模式禁用
            Advertisement.debugMode = false;

            // This call creates the default banner hidden, because no banner exists yet for that
            // id.
            InitAdmobReward();
            // Admob Banner Ad Init
            RequestAdmobBannerAd("ADMOB_BANNER_ID");

        }

        /********************** admob 奖励视频******************/
        private const string ADMOB_REWARD_ID = "ADMOB_REWARD_VIDEO_ID";

        /// <summary>
        /// Holds the shared RewardBasedVideoAd.Instance. It is null until InitAdmobReward runs,
        /// which CacheAdmobReward triggers lazily.
        /// </summary>
        private RewardBasedVideoAd admobRewardVideo;
        /// <summary>
        /// Prevents a second set of lambdas on the shared instance. Without it, a later
        /// InitAdmobReward call would attach duplicate handlers and fire each listener twice per
        /// close.
        /// </summary>
        private bool inited = false;
        /// <summary>
        /// Set by OnAdRewarded, cleared by each OnAdLoaded and read in OnAdClosed to decide between
        /// the finished path and the failed path.
        /// </summary>
        private bool hasReward = false;
        private void InitAdmobReward()
        {
            admobRewardVideo = RewardBasedVideoAd.Instance;
            if (!inited)
            {
                inited = true;
                {
                    admobRewardVideo.OnAdLoaded += (object sender, EventArgs args) =>
                    {
                        Debug.LogFormat("Admob RewardVideo [{0}] OnAdLoaded", ADMOB_REWARD_ID);
                        // Reset on each fresh load so that a reward from the previous video cannot
                        // make the next early close count as finished.
                        hasReward = false;
                    };
                    admobRewardVideo.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
                    {
                        Debug.LogFormat("Admob RewardVideo [{0}] OnAdFailedToLoad: {1}",
                            ADMOB_REWARD_ID,
                            args.Message);
                    };
                    admobRewardVideo.OnAdOpening += (object sender, EventArgs args) =>
                    {
                        Debug.LogFormat("Admob RewardVideo [{0}] OnAdOpening/Click", ADMOB_REWARD_ID);
                    };
                    admobRewardVideo.OnAdStarted += (object sender, EventArgs args) =>
                    {
                        Debug.LogFormat("Admob RewardVideo [{0}] OnAdStarted", ADMOB_REWARD_ID);
                    };
                    admobRewardVideo.OnAdRewarded += (object sender, Reward reward) =>
                    {
                        Debug.LogFormat("Admob RewardVideo [{0}] OnAdRewarded", ADMOB_REWARD_ID);
                        hasReward = true;
                    };
                    admobRewardVideo.OnAdClosed += (object sender, EventArgs args) =>
                    {
                        Debug.LogFormat("Admob RewardVideo [{0}] OnAdClosed, has Reward [{1}](false时不应该获得激励奖励)", ADMOB_REWARD_ID, hasReward);
                        // The next video is requested before listeners are notified, so a listener
                        // that checks readiness right away finds a load already under way.
                        CacheAdmobReward(ADMOB_REWARD_ID);            // re-cache to play to player next time
                        // Only a close after OnAdRewarded counts as finished; closing early
                        // reports failure. Each call is skipped if no listener is subscribed.
                        if (hasReward) {
                            manager.PlayedRewardVideoOnce();
                            if (rewardVideoFinishedHandler != null) {
                                rewardVideoFinishedHandler(TAG_ADMOB);
                            }
                        } else if (rewardVideoFailedHandler != null) {
                            rewardVideoFailedHandler(TAG_ADMOB);
                        }
                    };
                    admobRewardVideo.OnAdLeavingApplication += (object sender, EventArgs args) =>
                    {
                    };
                }
            }

            // This runs on every call, including when the handlers were already attached.
            CacheAdmobReward(ADMOB_REWARD_ID);//准备
        }

        /// <summary>
        /// AdMob wins when it is loaded. Otherwise an AdMob load is started and Unity Ads is tried.
        /// Example: allowance left, AdMob not loaded, Unity Ads ready: an AdMob request goes out
        /// and the method returns true.
        /// </summary>
        public bool IsRewardVideoReady()
        {
            if (!manager.willPlayRewardVideo())
            {
                return false;
            }
            if (IsAdmobRewardVideoReay()) {
                return true;
            }
            Debug.Log("Admob RewardVideo 发现没有admob激励视频， 发起请求");
            CacheAdmobReward(ADMOB_REWARD_ID);
            if (IsUnityAdRewardVideoReady())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Repeats the allowance check so it also holds when called on its own. It also returns
        /// false whenever CommonUtil.NotReachableNetWork() is true.
        /// </summary>
        private bool IsUnityAdRewardVideoReady()
        {
            if (manager.willPlayRewardVideo())
            {
                if (Advertisement.IsReady(UNITY_REWARD_ID)&& (!CommonUtil.NotReachableNetWork()))
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns false before InitAdmobReward has assigned the instance.
        /// </summary>
        private bool IsAdmobRewardVideoReay() 
        {
            if (admobRewardVideo == null) {
                return false;
            }
            return admobRewardVideo.IsLoaded();
        }

        /// <summary>
        /// afterAdShow runs right after the show call, before any result callback, and gets the tag
        /// of the network used. Each refusal shows a toast instead: no network, nothing ready, or
        /// allowance used up.
        /// </summary>
        public void ShowVideo(StringDelegate afterAdShow)
        {
            if (GameInfoManager.CreateInstance().willPlayRewardVideo())
            {
                if (CommonUtil.NotReachableNetWork())
                {
                    AndroidMethodUtil.ShowToast(AndroidMethodUtil.ToastType.Toast_NoNetWork);
                    return;
                }

                // CacheAdmobReward loads only when nothing is loaded, so an ad that is ready is
                // not replaced before the check below.
                CacheAdmobReward(ADMOB_REWARD_ID);  // recache new ad anyway

                // These calls go through the singleton instance rather than this component.
                if (QMonoSingleton<AdManager>.Instance().IsAdmobRewardVideoReay()) {
                    QMonoSingleton<AdManager>.Instance().ShowAdmobRewardVideo();
                    if (afterAdShow != null) {
                        afterAdShow(TAG_ADMOB);
                    }
                } else if (QMonoSingleton<AdManager>.Instance().IsUnityAdRewardVideoReady()) {
                    QMonoSingleton<AdManager>.Instance().ShowUnityAdRewardVideo();
                    if (afterAdShow != null) {
                        afterAdShow(TAG_UNITY);
                    }
                } else
                {
                    AndroidMethodUtil.ShowToast(AndroidMethodUtil.ToastType.Toast_Later);
                }
            } else
            {
                AndroidMethodUtil.ShowToast(AndroidMethodUtil.ToastType.Toast_OutOfLimit);
            }
        }

        /// <summary>
        /// The flag is cleared first so that a stale true from an earlier video is not read as
        /// belonging to this one. The outcome arrives later in HandleUnityAdShowResult.
        /// </summary>
        private bool ShowUnityAdRewardVideo()
        {
            rewardVideoFinishedHandlerisNull = false;
            ShowOptions options = new ShowOptions()
            {
                resultCallback = HandleUnityAdShowResult
            };
            // Returns false when the placement is not ready. ShowVideo ignores this return value
            // because it checked readiness just before.
            if (Advertisement.IsReady(UNITY_REWARD_ID))
            {
                Advertisement.Show(UNITY_REWARD_ID, options);
                AppsFlyerControl.Instance.TrackEvent(
                       "Video Unity Ad Show",
                       string.Empty);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The default string equals ADMOB_REWARD_ID. Because a load starts only when nothing is
        /// loaded, repeated calls never discard a ready video.
        /// </summary>
        public void CacheAdmobReward(string id = "ADMOB_REWARD_VIDEO_ID")    // ADMOB_REWARD_ID
        {
            if (admobRewardVideo == null) {
                InitAdmobReward(); 
            }

            if (!admobRewardVideo.IsLoaded()) {
                AdRequest request = new AdRequest.Builder().Build();
                admobRewardVideo.LoadAd(request, id);
            }
        }


        /// <summary>
        /// Does not check IsLoaded; callers must check IsAdmobRewardVideoReay first, as ShowVideo
        /// does.
        /// </summary>
        private bool ShowAdmobRewardVideo()
        {
            admobRewardVideo.Show();
            return true;
        }


        /// <summary>
        /// Only a Finished result counts toward the daily limit; Failed and Skipped go straight to
        /// the fail listener, if one is subscribed.
        /// </summary>
        private void HandleUnityAdShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Failed:
                    if (rewardVideoFailedHandler != null)
                    {
                        rewardVideoFailedHandler(TAG_UNITY);
                    }
                    break;
                case ShowResult.Finished:
                    // The allowance is counted even when no listener is subscribed to receive the
                    // reward.
                    manager.PlayedRewardVideoOnce();
                    if (rewardVideoFinishedHandler != null)
                    {
                        Debug.Log("rewardVideoFinishedHandler is not null");
                        rewardVideoFinishedHandler(TAG_UNITY);
                    }
                    else
                    {
                        Debug.Log("rewardVideoFinishedHandler is null");
                        // Records the undelivered reward for code that subscribes later.
                        rewardVideoFinishedHandlerisNull = true;
                    }
                    break;
                case ShowResult.Skipped:
                    Debug.Log("rewardVideoFailedHandler  ShowResult.Skipped");
                    if (rewardVideoFailedHandler != null)
                    {
                        rewardVideoFailedHandler(TAG_UNITY);
                    }
                    break;
                default:
                    break;
            }
            // Logged for every result, including values not handled above.
            Debug.Log("result:" + result);
        }


        /// ***********************************************************\
        /// fb 插屏 & 展示配置
        /// ***********************************************************/
        public void RequestFaceBookInterstitalAd()
        {
            // A non-null ad may still be loading; it is reset to null after close or a failed
            // load, so a later request can create a new one.
            if (FbInterstital != null)
            {
                Debug.Log("Facebook Interstital ad has loaded!");
                return;
            }


            FbInterstital = new AudienceNetwork.InterstitialAd("FB_INTERSTITIAL_PLACEMENT_ID");
            // Register is called before the callbacks are attached and before LoadAd.
            FbInterstital.Register(gameObject);
            FbInterstital.InterstitialAdDidLoad += new AudienceNetwork.FBInterstitialAdBridgeCallback(HandleFBInterstitialLoaded);
            FbInterstital.InterstitialAdDidFailWithError += new AudienceNetwork.FBInterstitialAdBridgeErrorCallback(HandleFBInterstitialFailedToLoad);


            FbInterstital.InterstitialAdDidClick += new AudienceNetwork.FBInterstitialAdBridgeCallback(HandleFBInterstitialClick);
            FbInterstital.InterstitialAdDidClose += new AudienceNetwork.FBInterstitialAdBridgeCallback(HandleFBInterstitialClosed);

            // Load callbacks arrive later through the handlers attached above.
            FbInterstital.LoadAd();
            Debug.Log("Request facebook Interstital ad");
        }
        public bool ShowFbInterstitialAd()
        {
            
            // Show is called only when the field is non-null, and its return value decides
            // success. A false result does not start a new load.
            if (FbInterstital != null && FbInterstital.Show() )
            {
                GaAnalyticsV4.SendGAData(GaAnalyticsV4.CATEGORY_FBAD_IMPRESSIONS, GaAnalyticsV4.ACTION_STOPAD_FB_SHOW, string.Empty);
                return true;
            }
            else
            {
                Debug.Log("FB Ad not loaded. Click load to request an ad.");
                return false;
            }
        }

        void HandleFBInterstitialLoaded()
        {
            Debug.Log("AdManager HandleFBInterstitialLoaded--isFbLoad=true");
            if (fbInterstitialLoadedHandler != null)
            {
                fbInterstitialLoadedHandler();
            }
        }
        void HandleFBInterstitialFailedToLoad(string msg)
        {
            Debug.Log("AdManager HandleFBInterstitialFailedToLoad--msg=" + msg);
            // Cleared so that the next RequestFaceBookInterstitalAd builds a new ad instead of
            // returning early.
            FbInterstital = null;

            if (fbInterstitialFailedToLoadHandler != null)
            {
                fbInterstitialFailedToLoadHandler();
            }
        }
        void HandleFBInterstitialClosed()
        {
            Debug.Log("AdManager HandleFBInterstitialClosed--");
            if (fbInterstitialClosedHandler != null)
            {
                fbInterstitialClosedHandler();
            }
            // Cleared after the listeners run, as on the AdMob close path.
            FbInterstital = null;
        }
        void HandleFBInterstitialClick()
        {
            // The log text and the raised event both say "open", but this handler runs on a click.
            Debug.Log("AdManager HandleFBInterstitialOpen--");
            if (fbInterstitialOpenHandler != null)
            {
                fbInterstitialOpenHandler();
            }
        }

        /// ***********************************************************\
        /// banner admob
        /// ***********************************************************/
        public void RequestAdmobBannerAd(string admobUnitId)
        {
            // The first call for an id creates and loads a banner and then hides it; later calls
            // show the stored banner. Example: Start passes "ADMOB_BANNER_ID", which creates it
            // hidden; the next call shows it.
            if (!IsExistBanner(admobUnitId))
            {
                GetAdmobBannerAd(admobUnitId).Hide();
            }
            else
            {
                GetAdmobBannerAd(admobUnitId).Show();
                Debug.LogFormat("Admob Banner Ad - 尝试展示admob banner [{0}]", admobUnitId);
            }

            // The impression is tracked only when the banner has already loaded and the id is
            // "ADMOB_BANNER_ID".
            if(GetAdmobBannerAd(admobUnitId).isLoaded)
            {               
                switch (admobUnitId)
                {
                    case "ADMOB_BANNER_ID":
                        AppsFlyerControl.Instance.TrackEvent("QuitGame_banner_InGame Admob Ad Show", string.Empty);
                        break;
                    default:
                        break;
                }
            }
        }
        //admob id
        private BannerView GetAdmobBannerAd(string admobUnitId) 
        {
            string unitId = "ca-app-pub-3940256099942544/6300978111";      //android test
            // On first use of an id this creates, wires, loads and stores a bottom SmartBanner.
            // Later calls return the stored view without reloading it.
            if (!IsExistBanner(admobUnitId))
            {
                // The fallback unit id above is used only when admobUnitId is null or empty.
                if (!string.IsNullOrEmpty(admobUnitId))
                {
                    unitId = admobUnitId;
                }
                BannerView adView = new BannerView(unitId, GoogleMobileAds.Api.AdSize.SmartBanner, AdPosition.Bottom);

                adView.OnAdLoaded += this.HandleAdLoaded;
                adView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
                adView.OnAdOpening += this.HandleAdOpened;
                adView.OnAdClosed += this.HandleAdClosed;
                adView.OnAdLeavingApplication += this.HandleAdLeftApplication;
                adView.LoadAd(CreateAdRequest());
                // Add is reached only after IsExistBanner returned false, so it cannot hit a
                // duplicate key.
                bannerViewDic.Add(unitId, adView);
            }
            
            {
                return bannerViewDic[admobUnitId];
            }
        }

        private bool IsExistBanner(string admobUnitId)
        {
            return bannerViewDic.ContainsKey(admobUnitId);
        }
        /// <summary>
        /// Does nothing for an unknown id and never creates a banner.
        /// </summary>
        public void HideAdmobView(string admobUnitId)
        {
            if (IsExistBanner(admobUnitId))
            {
                GetAdmobBannerAd(admobUnitId).Hide();
                Debug.LogFormat("Admob Banner Ad - 隐藏admob banner [{0}]", admobUnitId);
            }
        }

        /// <summary>
        /// Returns the same id that Start requests.
        /// </summary>
        public static string GetBannerID()
        {
            return "ADMOB_BANNER_ID";
        }

        /// <summary>
        /// One BannerView per unit id, filled by GetAdmobBannerAd.
        /// </summary>
        private Dictionary<string, BannerView> bannerViewDic = new Dictionary<string, BannerView>();

        /// <summary>
        /// Only the banner is destroyed; bannerViewDic keeps its entry for this id.
        /// </summary>
        public void DestroyAdmobBannerAd(string admobUnitId)
        {
            if (IsExistBanner(admobUnitId))
            {
                GetAdmobBannerAd(admobUnitId).Destroy();
            }
        }



        /***********
         * 关于banner 的操作
         ******************************/

        //called when an ad request has successfully loaded.
        public VoidDelegate AdmobBannerAdLoadedListener;
        /// <summary>
        /// Plain delegate fields that outside code can assign. Each one is called by the matching
        /// Handle* method when it is set.
        /// </summary>
        public VoidDelegate AdmobBannerAdFailedToLoadListener;
        public VoidDelegate AdmobBannerAdAdOpenedListener;
        public VoidDelegate AdmobBannerAdAdClosedListener;
        public VoidDelegate AdmobBannerAdAdLeftApplicationListener;


        /// <summary>
        /// Every banner is wired to these same handlers, so a listener cannot tell which unit id
        /// fired.
        /// </summary>
        public void HandleAdLoaded(object sender, EventArgs args)
        {
            Debug.Log("AdmobBanner HandleAdLoaded event received");
            if (AdmobBannerAdLoadedListener != null)
            {
                AdmobBannerAdLoadedListener();
            }
        }

        public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log("AdmobBanner HandleFailedToReceiveAd event received with message: "
                                + args.Message);
            if (AdmobBannerAdFailedToLoadListener != null)
            {
                AdmobBannerAdFailedToLoadListener();
            }

        }

        public void HandleAdOpened(object sender, EventArgs args)
        {
            Debug.Log("AdmobBanner HandleAdOpened event received");
            if (AdmobBannerAdAdOpenedListener != null)
            {
                AdmobBannerAdAdOpenedListener();
            }
        }

        public void HandleAdClosed(object sender, EventArgs args)
        {
            Debug.Log("AdmobBanner HandleAdClosed event received");
            if (AdmobBannerAdAdClosedListener != null)
            {
                AdmobBannerAdAdClosedListener();
            }
        }

        public void HandleAdLeftApplication(object sender, EventArgs args)
        {
            Debug.Log("AdmobBanner HandleAdLeftApplication event received");
            if (AdmobBannerAdAdLeftApplicationListener != null)
            {
                AdmobBannerAdAdLeftApplicationListener();
            }
        }
    }
}
