using System;
using UnityEngine;
using GoogleMobileAds.Api;
using ZalvoRo;

/// <summary>
/// Wraps one Google Mobile Ads interstitial for one show place; the unit id is picked from
/// mShowPlace in Start, so that field must be set before Start runs.
/// </summary>
public class IntersitialAdAdmob : MonoBehaviour {


    public ZalvoRo.AdManager.ADShowPlace mShowPlace;

    private ZalvoRo.VoidDelegate OnAdClosed;

    private ZalvoRo.VoidDelegate OnAdOpening;

    static bool isClicked = false ;

	string adUnitId = string.Empty;

	// Initialize an InterstitialAd.
	private InterstitialAd mInterstitialAd;
	AdRequest request;

	public delegate void AdmobInterstitialEventHandler(bool hasLoad, AdManager.ADShowPlace place);

	public event AdmobInterstitialEventHandler AdmobInterstitialState;

	// the LOG_TAG of the class.
	private string LOG_TAG = "AdmobInterstitial -";


	void Start()
	{
		// 初始化广告配置数据
		InitAdData (mShowPlace);
        RequestAdmobAd ();
	}

	/// <summary>
	/// Any place without its own unit, such as XXX, falls back to the game-end unit.
	/// </summary>
	private void InitAdData(AdManager.ADShowPlace mPlace){
		switch (mPlace) {
		case AdManager.ADShowPlace.GameEnd: 
			adUnitId = "ADMOB_INTERSTITIAL_GAMEEND_ID";
			break;
		case AdManager.ADShowPlace.AppStart: 
			adUnitId = "ADMOB_INTERSTITIAL_APPSTART_ID";
			break;
		case AdManager.ADShowPlace.AppQuit: 
			adUnitId = "ADMOB_INTERSTITIAL_APPQUIT_ID";
			break;
		default:
			adUnitId = "ADMOB_INTERSTITIAL_GAMEEND_ID";
			break;
		}
		// Each call appends to LOG_TAG, so calling this more than once repeats the place and unit
		// id in every log line.
		LOG_TAG = LOG_TAG + mPlace.ToString() + adUnitId + ": ";
	}



	/// <summary>
	/// Exactly one of the callbacks runs when nothing can be shown: onNoAd if given, else
	/// onAdClose. When an ad is shown, onAdClose runs later from the ad's closed event.
	/// </summary>
	public void ShowAdmobInterstitalAd(AdManager.ADShowPlace place, VoidDelegate onAdClose, VoidDelegate onNoAd, VoidDelegate OnAdOpen)
	{
		OnAdClosed = onAdClose;
		OnAdOpening = OnAdOpen;
		// A BuySign of "1" skips the ad entirely, and ShowIntersitialAd is not called at all,
		// because && stops at the first false operand.
		if (!UserManager.Instance.BuySign.Equals("1") && ShowIntersitialAd())
		{
			Debug.Log(LOG_TAG + " Status_ admob Interstitial AD show!");
			// The opening callback runs right after Show is called, not from the ad network's own
			// opening event, which only logs.
			DoAdOpening();
			isClicked = false;
		}
		else
		{
			Debug.Log (LOG_TAG + " ShowAdmobInterstitial ad is null");
			if (onNoAd != null) {
				onNoAd();
			} else {
				DoAdClosed ();
			}
		}
	}

	private bool ShowIntersitialAd()
	{
		if (isLoaded ()) {
			mInterstitialAd.Show ();
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// This builds the request and the ad object but does not load it; LoadAd or Show must be
	/// called to start loading.
	/// </summary>
	private void RequestAdmobAd()
	{
		request = new AdRequest.Builder ()
			.AddKeyword ("game_offline")
			.Build();
		
		mInterstitialAd = new InterstitialAd(adUnitId);
		AddDelegate ();
	}

	/// <summary>
	/// Assignment replaces every earlier subscriber of the event instead of adding one.
	/// </summary>
	public void addADLoadDelegate(AdmobInterstitialEventHandler AdmobInterstitialState)
	{
		this.AdmobInterstitialState = AdmobInterstitialState;
	}

	/// <summary>
	/// Nothing is requested while an ad is already loaded, so repeated calls do not stack requests.
	/// </summary>
	public void LoadAd(AdManager.ADShowPlace place)
	{
		mShowPlace = place;
		if (!isLoaded ()) {
			Debug.Log (LOG_TAG + "LoadAd");
			mInterstitialAd.LoadAd (request);
		} else {
			Debug.Log (LOG_TAG + "admob ad has loaded");
		}
	}


	/// <summary>
	/// After OnDestroy the ad object is still non-null, so this does not rebuild it then; it only
	/// rebuilds when the field was never set.
	/// </summary>
	public bool isLoaded()
	{
		if (mInterstitialAd == null) {
			RequestAdmobAd ();
		}
		return mInterstitialAd.IsLoaded ();
	}

	/// <summary>
	/// When nothing is loaded this starts a load rather than showing, so the caller must call again
	/// after the load event.
	/// </summary>
	public void Show()
	{
		if (isLoaded()) {
			Debug.Log("Status_ admob Interstitial AD show!");
			mInterstitialAd.Show();
		} else {
			mInterstitialAd.LoadAd(request);
		}
	}


	/// <summary>
	/// Also called by the closed handler, so after one showing the ad is destroyed and the load
	/// listener is cleared.
	/// </summary>
	public void OnDestroy () {
		if (mInterstitialAd != null) {
			mInterstitialAd.Destroy ();
		}
        if (AdmobInterstitialState != null)
        {
            AdmobInterstitialState = null;
        }
    }

#region Interstitial callback handlers

    private void AddDelegate()
    {
        mInterstitialAd.OnAdLoaded += (object sender, EventArgs e) =>
        {
            if (AdmobInterstitialState != null)
            {
                AdmobInterstitialState(true, mShowPlace);
            }
            Debug.Log(LOG_TAG + "mInterstitialAd.OnAdLoaded");
        };
        // The close callback runs before teardown, so it can still read state on this component.
        mInterstitialAd.OnAdClosed += (object sender, EventArgs e) =>
        {
            Debug.Log(LOG_TAG + "mInterstitialAd.OnAdClosed placement = " + mShowPlace);
            DoAdClosed();
            OnDestroy();
        };

        mInterstitialAd.OnAdOpening += (object sender, EventArgs e) =>
        {
            Debug.Log(LOG_TAG + "mInterstitialAd.OnAdOpening");
        };

        mInterstitialAd.OnAdLeavingApplication += (object sender, EventArgs e) =>
        {
            Debug.Log(LOG_TAG + "mInterstitialAd.OnAdLeavingApplication");
        };

        // Reports the failure with the current place so listeners can fall back; no retry happens
        // here.
        mInterstitialAd.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs e) =>
        {
            Debug.Log(LOG_TAG + "mInterstitialAd.OnAdFailedToLoad--" + e.Message);
            if (AdmobInterstitialState != null)
            {
                AdmobInterstitialState(false, mShowPlace);
            }
        };
    }

    private void DoAdClosed()
    {
        Debug.Log("InterstitialAdController ADInterstitialClosed . isdoThing -------------=do work ");
        if (OnAdClosed != null)
        {
            OnAdClosed.Invoke();
        }
    }

    private void DoAdOpening()
    {
        Debug.Log("InterstitialAdController ADInterstitialOpening . isdoThing -------------=do work ");
        if (OnAdOpening != null)
        {
            OnAdOpening.Invoke();
        }
    }
#endregion
}
