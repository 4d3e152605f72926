/*
 * Requests a banner ad only for players whose BuySign is not "1" and whose highest passed level is
 * at least 6. It stores the caller's three callbacks and subscribes private relays to the ad
 * manager's banner events before asking for the ad. Each accepted request adds the relays again,
 * and hiding the banner removes one subscription of each. The stored callbacks stay in place until
 * the next accepted request replaces them.
 */
using UnityEngine;
using ZalvoRo;
using System;

public class BannerAdController : QMonoSingleton<BannerAdController> {

		/// <summary>
		/// Caller callbacks, replaced on each accepted request; the relays skip any that are null.
		/// </summary>
		private VoidDelegate mAdOpened;
		private VoidDelegate mAdLeftApp;
		private VoidDelegate mAdLoaded;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="mAdUnitId"></param>
		public void RequestBannerAd(string mAdUnitId, VoidDelegate adLoad, VoidDelegate adOpen, VoidDelegate adClicked)
    {
        if(CanRequest())
        {
            mAdOpened = adOpen;
			// The clicked callback is stored as the left-application callback, so it runs on the
			// banner's leave-application event.
			mAdLeftApp = adClicked;
			mAdLoaded = adLoad;
            AdManager.Instance().AdmobBannerAdAdOpenedListener += AdOpened;
            AdManager.Instance().AdmobBannerAdAdLeftApplicationListener += AdLeftApp;
            AdManager.Instance().AdmobBannerAdLoadedListener += AdLoaded;
            AdManager.Instance().RequestAdmobBannerAd(mAdUnitId);
        }
        else
        {
            Debug.Log("不符合请求Admob Banner广告的条件，不请求广告");
        }
    }
    /// <summary>
    /// Hides the banner ad.
    /// </summary>
    /// <param name="mAdUnitId">M ad unit identifier.</param>
    public void HideBannerAd(string mAdUnitId)
    {
        // The ad view is hidden before the relays are unsubscribed.
        AdManager.Instance().HideAdmobView(mAdUnitId);
        AdManager.Instance().AdmobBannerAdAdOpenedListener -= AdOpened;
        AdManager.Instance().AdmobBannerAdAdLeftApplicationListener -= AdLeftApp;
        AdManager.Instance().AdmobBannerAdLoadedListener -= AdLoaded;
    }
    #region 回调
    private void AdOpened()
    {
		Debug.Log("AdOpened---");
        if (mAdOpened!=null)
        {
			mAdOpened();
        }
    }

    private void AdLeftApp()
    {
		Debug.Log("AdLeftApp---");
		if (mAdLeftApp!=null)
		{
			mAdLeftApp();
		}
    }

	private void AdLoaded()
	{
		Debug.Log("AdLoaded---");
		if (mAdLoaded!=null)
		{
			mAdLoaded();
		}
	}
    #endregion
    #region 条件判断
    /// <summary>
    /// 根据设定检测是否可以开启广告请求
    /// </summary>
    /// <returns><c>true</c>, if request was caned, <c>false</c> otherwise.</returns>
    private bool CanRequest()
    {
		//内购判断
		if (UserManager.Instance.BuySign.Equals("1"))
		{
			// A BuySign of exactly "1" blocks the request whatever the level.
			return false;
		}
		//新手期判断
		if (GameInfoManager.CreateInstance().highestPassedLevel>=6)
		{
			// A highest passed level of 6 or more allows the request; 5 or below falls through to
			// false.
			return true;
		}

        return false;
    }
    #endregion
}
