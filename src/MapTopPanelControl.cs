/*
 * Drives the map screen's top bar: the coin count, the life count, the life refill countdown, and
 * the unlimited-life timer with its heart effects. Start caches icon positions into static fields
 * and subscribes to coin changes. When the screen is reached from the loading scene, Start runs a
 * popup chain: a win-streak entrance or rejoin, then a promotion, then level-rush dialogs;
 * otherwise it requests an interstitial ad. UpdateRightLife chooses between two coroutines started
 * by name, UpdateUnLimitedTime or waitForOneSecond, and stops the other so only one writes
 * mHeartText. Life purchase dialogs receive the countdown text through the single changeHandle
 * subscriber set by SetChangeHandle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using static FruitGoStore;
using ZalvoRo;
using I2.Loc;
using UnityEngine.SceneManagement;

//大地图上面条的逻辑
public class MapTopPanelControl : MonoBehaviour
{
	public LifeFullTipsUI mLifeFullTipsUI;
	public DailySpinnerButton dailySpinnerButton;
	public Text mHeartText;
	public Text mCoinsText;
    /// <summary>
    /// Enabled only while mHeartText shows its localized term; it is switched off whenever the text
    /// shows a countdown.
    /// </summary>
    Localize mHeartTextLoc;
    public Text mHeartNumText;
	public Image mLifeAddImage;
	public Image mLifeImage;
    public Image mUnlimitedLife;
	/// <summary>
	/// mMinute and mSecond are seeded from GetLifeTimeStamp. waitForOneSecond loops while both are
	/// non-negative, and OnDestroy sets mMinute to -1.
	/// </summary>
	int mMinute;
	int mSecond;
	int mLifeAmount = 0;
	public Image mCoinsImage;
    /// <summary>
    /// These three positions are captured in Start from the icon transforms; being static, they
    /// hold the values of the most recently started panel.
    /// </summary>
    public static Vector3 mCoinsTextPos;
    public static Vector3 mLeftIconPos;
    public static Vector3 mHeartTextPos;

    public GameObject m_UnlimitedLifeParticleFab;

	public MapBackgroundControl mMapController;

	/// <summary>
	/// Set in Awake, so the last panel to wake is the one referenced.
	/// </summary>
	public static MapTopPanelControl Instance;

    public SantaGiftUI santaGiftUi;

	public delegate void OnTimeChanageHandle(string timeStr);
	/// <summary>
	/// Receives every countdown string produced by waitForOneSecond; SetChangeHandle replaces the
	/// subscriber rather than adding one.
	/// </summary>
	public event OnTimeChanageHandle changeHandle;

    /// <summary>
    /// Remaining unlimited-life time, recomputed as a side effect of each IsInUnlimitedLife call
    /// and read by UpdateUnLimitedTime and AddUnlimitedLifeParticle.
    /// </summary>
    TimeSpan mTimeSpan;

    public GameObject mLeavingView;
    public GameObject mMenuObj;

    /// <summary>
    /// Set once the image-loaded callback is registered, so repeated TryPromotion calls on this
    /// instance add it only once.
    /// </summary>
    private bool observing = false;

	void Awake()
	{
		Instance = this;

        mHeartTextLoc = mHeartText.GetComponent<Localize>();
	}
	// Use this for initialization
	void Start ()
	{
        Debug.Log("大地图界面 Start");
		mCoinsText.text = GameInfoManager.CreateInstance().coinAmount.ToString();

        mCoinsTextPos = mCoinsImage.transform.position;
        mLeftIconPos = mLifeImage.transform.position;
        mHeartTextPos = mHeartText.transform.position;
		GameInfoManager.CreateInstance().MyCoinChanged += RefreshCoins;

        // When the rejoin UI is shown, the promotion runs from its callback instead of
        // immediately, so the two popups do not open together.
        bool hasRejoinUI = false;
        if (GameMapData.IsFromLoadingScene())
        {
            // The win-streak main entrance takes precedence over the rejoin offer; only one of the
            // two is shown.
            if (QSingleton<WinStreakLevelActivities>.Instance().IsInAct() && QSingleton<WinStreakLevelActivities>.Instance().IsCurrentWSCanShowUI())
            {
                QSingleton<WinStreakLevelActivities>.Instance().ShowActMainEntranceUI();
            }
            else if (QSingleton<WinStreakLevelActivities>.Instance().CanRejoinWSAct())
            {
                hasRejoinUI = true;
                QSingleton<WinStreakLevelActivities>.Instance().ShowActRejoinUI((bool rejoin)=>
                {
                    TryPromotion();
                });
            }
            if (!hasRejoinUI)
            {
                TryPromotion();
            }
        }
        else
        {
            // Not arriving from the loading scene means returning to the map, so only the app-quit
            // interstitial is requested and no popups run.
            QMonoSingleton<AdmobInteritialAdManager>.Instance().RequestAdmobInteritialAd(AdManager.ADShowPlace.AppQuit);
        }

        UpdateRightLife();

		// Clearing the flag makes later Starts of this screen take the ad branch instead of
		// replaying the popup chain.
		GameMapData.SetIsFromLoadingScene(false);

        CommonUtil.SetActiveSafe(mLeavingView, false);
        CommonUtil.SetActiveSafe(mMenuObj, true);
    }

    /// <summary>
    /// Shows the promotion if it can pop and chains the level-rush dialog to its close. Otherwise
    /// it registers for the image-loaded callback so the promotion can be retried later, and it
    /// goes straight on to the level-rush dialog.
    /// </summary>
    private void TryPromotion()
    {
        if (PromotionTip.canPopup())
        {
            PromotionTip.UpdateShowTime();
            CommonTipUI.Instance.ShowPromotionTip(() =>
            {
                LevelRushStartOrRestartDialogShow();
            }, PromotionTip.PromotionEntranceType.Popup, -1);
        }
        else
        {
            if (!observing)
            {
                observing = true;
                Debug.Log("大地图促销弹框尝试弹出失败， 等待下载结果后再次尝试。");
                StoreImage._instance.AddImageLoadOverCallBack(OnImageLoadedOver);
            }
            LevelRushStartOrRestartDialogShow();
        }
    }

    /// <summary>
    /// All event MUST be unbind
    /// </summary>
    private void OnImageLoadedOver()
    {
        PromotionTip.RefillData();
        Debug.Log("MapTop收到图片加载完毕， 尝试弹出促销。");
        if (PromotionTip.canPopup())
        {
            PromotionTip.UpdateShowTime();
            CommonTipUI.Instance.ShowPromotionTip(null, PromotionTip.PromotionEntranceType.Popup, -1);
        }
    }

    /// <summary>
    /// Removing the callback here keeps StoreImage from calling into a disabled or destroyed panel.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("大地图因Disable移除图片监听");
        StoreImage._instance.RemoveImageLoadOverCallBack(OnImageLoadedOver);
    }

    private void onPurchaseResult(OrderInfo info)
    {
        CommonTipUI.Instance.DismissPromotion();
    }

    public DailySpinnerButton GetDailySpinnerButton()
    {
        return dailySpinnerButton;
    }

    /// <summary>
    /// 初始化体力时间
    /// </summary>
    void StartUpdateLifeTimeText() {
        mUnlimitedLife.gameObject.SetActive(false);
        mHeartNumText.gameObject.SetActive(true);
        int[] time = GameInfoManager.CreateInstance().GetLifeTimeStamp();
        if (time != null && time.Length == 2) {
			if (time[0] == -1 && time[1] == -1)
			{
                if (!mHeartTextLoc.enabled)
                {
                    mHeartTextLoc.enabled = true;
                }
				mHeartText.text = ScriptLocalization.Get(mHeartTextLoc.Term);
				mHeartNumText.text = "5";
                mLifeAddImage.gameObject.SetActive(false);
				// StopAllCoroutines also ends UpdateUnLimitedTime if it is running on this
				// component.
				StopAllCoroutines();
			}
			else {
				mMinute = time[0];
				mSecond = time[1];
                if (mHeartTextLoc.enabled)
                {
                    mHeartTextLoc.enabled = false;
                }
				// The first text is unpadded; for example {3, 7} shows "3:7", and the first tick a
				// second later replaces it with "03:07".
				mHeartText.text = mMinute + ":" + mSecond;
                // Started by name so that UpdateRightLife can stop it with
                // StopCoroutine("waitForOneSecond").
                StartCoroutine("waitForOneSecond");
				mLifeAmount = GameInfoManager.CreateInstance().lifeAmount;
				// At 5 or more lives the number text is left as it is and mLifeAmount is reset to
				// 0.
				if (mLifeAmount < 5)
				{
					mHeartNumText.text = mLifeAmount.ToString();
				}
				else {
					mLifeAmount = 0;
				}
			}
        }
    }

	/// <summary>
	/// Ticks once a second and re-reads the timestamp on each tick instead of counting mMinute and
	/// mSecond down; those two fields are only tested by the loop condition. The loop ends when the
	/// life bar is full, which calls StopAllCoroutines, or when OnDestroy sets mMinute to -1.
	/// </summary>
	IEnumerator waitForOneSecond()
	{
		while(mSecond >= 0 && mMinute >= 0)
		{
			yield return new WaitForSeconds(1);

			if (GameInfoManager.CreateInstance().isLifeBarFull())
            {
                mLifeAddImage.gameObject.SetActive(false);
                if (!mHeartTextLoc.enabled)
                {
                    mHeartTextLoc.enabled = true;
                }
				mHeartText.text = ScriptLocalization.Get(mHeartTextLoc.Term);
				if (changeHandle != null)
				{
					changeHandle(mHeartText.text);
				}
                mHeartNumText.text = "5";
                // This also stops the coroutine itself, so no further ticks follow.
                StopAllCoroutines();
			}
			else {
                if (!mLifeAddImage.gameObject.active)
                {
                    mLifeAddImage.gameObject.SetActive(true);
                }
                mHeartNumText.text = GameInfoManager.CreateInstance().lifeAmount.ToString();
                int[] nextTime = GameInfoManager.CreateInstance().GetLifeTimeStamp();
                
                if (mHeartTextLoc.enabled)
                {
                    mHeartTextLoc.enabled = false;
                }
				// D2 pads to two digits; for example {4, 5} becomes "04:05".
				mHeartText.text = nextTime[0].ToString("D2") + ":" + nextTime[1].ToString("D2");
				if (changeHandle != null)
				{
					changeHandle(mHeartText.text);
				}
			}
		}
	}

	/// <summary>
	/// The change amount is ignored; the text always shows the current total unless coins are
	/// flying.
	/// </summary>
	void RefreshCoins(int changeCoins)
	{
        if (CanRefreshCoinsNumber())
        {
            mCoinsText.text = GameInfoManager.CreateInstance().coinAmount.ToString();
        }
	}

	/// <summary>
	/// Unsubscribing from the GameInfoManager event stops it from calling RefreshCoins on this
	/// destroyed component. Setting mMinute to -1 fails the waitForOneSecond loop condition.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke();
		mMinute = -1;
		GameInfoManager.CreateInstance().MyCoinChanged -= RefreshCoins;
		StopAllCoroutines();
	}

   
    /// <summary>
    /// Debug-only overlay with buttons to open the TEST scene, to wipe PlayerPrefs, and to change
    /// the time scale. For example, at screen width 1080, startX1 = 540 - 200 - 30 = 310.
    /// </summary>
    private void OnGUI()
    {
        if (ApplicationConfig.debugEnabled)
        {
            int buttonW = 200;
            int buttonH = 30;
            int startX1 = Screen.width / 2 - buttonW - buttonH;
            int startY = 200;

            int buttonH2 = 100;
            GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
            buttonStyle.fontSize = 36;

            if (GUI.Button(new Rect(startX1, startY, buttonW, buttonH2), "修改数据", buttonStyle))
            {
                //开始数据修改界面
                SceneManager.LoadScene("TEST");
            }
            if (GUI.Button(new Rect(startX1 + 300, startY, buttonW, buttonH2), "清除数据", buttonStyle))
            {
                PlayerPrefs.DeleteAll();
            }
            AddSpeedControl(startX1, startY, buttonW, buttonH2, buttonStyle);
        }
    }
    private void AddSpeedControl(int x, int y, int buttonW, int buttonH, GUIStyle buttonStyle)
    {
        
        // The minus button sets values below 0.1 to 0, steps down by 0.1 at or below 1, and by 1
        // above that; for example 2 becomes 1, then 0.9.
        if (GUI.Button(new Rect(x, y + buttonH + 20, buttonW / 2, buttonH), "-", buttonStyle))
        {
            if (Time.timeScale < 0.1f)
            {
                Time.timeScale = 0.0f;
            }
            else
            {
                Time.timeScale -= Time.timeScale <= 1 ? 0.1f : 1;
            }
        }
        // The label shows the current time scale to one decimal place.
        GUI.Label(new Rect(x + buttonW/2 + 10, y + buttonH + 20, buttonW - buttonW / 2 - 20, buttonH), Time.timeScale.ToString("0.#"), buttonStyle);
        // The plus button steps up by 0.1 below 1 and by 1 from 1 upward.
        if (GUI.Button(new Rect(x + buttonW, y + buttonH + 20, buttonW / 2, buttonH), "+", buttonStyle))
        {
            Time.timeScale += Time.timeScale < 1 ? 0.1f : 1;
        }
    }
    public void LifeLeftOnClick()
	{
        SoundControl.Instance.PlayDialogButtonClick();
        PurchaseLife();
	}

	public void CoinRightOnClick()
	{
        SoundControl.Instance.PlayDialogButtonClick();
        PurchaseCoins();
	}

	public void LifeAddBtnOnClick()
	{
		PurchaseLife();
	}

	public void CoinAddBtnOnClick()
	{
		PurchaseCoins();
	}

	/// <summary>
	/// With a full life bar it only shows the full tip. Otherwise, 25 or more coins opens the
	/// buy-with-coins dialog. Below that, a reward request is logged, and the ad dialog opens if a
	/// reward video is ready and the network is reachable; if not, the no-options dialog opens.
	/// Whichever dialog opens becomes the sole receiver of the countdown text.
	/// </summary>
	public void PurchaseLife()
	{
		bool lifeFull = GameInfoManager.CreateInstance().isLifeBarFull();
		if (lifeFull) {
			mLifeFullTipsUI.Show(() => {});
			return;
		}

		int currentCoin = GameInfoManager.CreateInstance().coinAmount;
		if (currentCoin >= 25) {
			CommonTipUI.Instance.ShowPurchaseLifeByUseCoinsDialog(false);
			SetChangeHandle(CommonTipUI.Instance.m_BuyLifeUseCoinsUI.TimeChanaged);
		} else {
			GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REQUEST_GETLIVES, null);
			if (HasRewardAd() && !CommonUtil.NotReachableNetWork()) {
				CommonTipUI.Instance.ShowPurchaseLifeBySeeAdDialog(false);
				SetChangeHandle(CommonTipUI.Instance.m_BuyLifeSeeAdUI.TimeChanaged);
			} else {
				CommonTipUI.Instance.ShowPurchaseLifeNoAdAndCoinsDialog(false);
				SetChangeHandle(CommonTipUI.Instance.m_BuyLifeNothingUI.TimeChanaged);
			}
		}
	}

	private void PurchaseCoins()
	{
        // The no-connection tip is shown when the network is unreachable, or when
        // ProductInfoCenter exists and reports that the store UI cannot be shown. A missing
        // ProductInfoCenter does not block the store.
        if (CommonUtil.NotReachableNetWork()
            || (ProductInfoCenter._instance != null && !ProductInfoCenter._instance.isCanShowStoreUI()))
        {
            CommonTipUI.Instance.ShowNoConnectionTip();
            return;
        }
        CommonTipUI.Instance.ShowPurchaseStoreDialog(PurchaseProductType.addCoin);
    }

	public void SetChangeHandle(OnTimeChanageHandle otch)
	{
		// Assignment replaces any earlier subscriber, so only the most recently opened life dialog
		// receives ticks.
		changeHandle = new OnTimeChanageHandle(otch.Invoke);
	}

    private bool HasRewardAd()
    {
        return QMonoSingleton<AdManager>.Instance().IsRewardVideoReady();
    }

    /// <summary>
    /// Grants 2 hours of unlimited lives only the first time, guarded by the stored "send" marker.
    /// The display is refreshed on every call.
    /// </summary>
    public void ShowUnlimitedLife()
    {
        Debug.Log("unlimited life give 2 hours in MapBackgroundControl ShowUnlimitedLifes method");
        if (string.IsNullOrEmpty(ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_HASSEND)))
        {
            ArchiveManager.SetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_HASSEND, "send");
            DottingUtils.GetInstance().AddUnlimitedLives(2);
        }

        UpdateRightLife();
    }
       
    //是否需要显示LevelRush对话框 true 显示
    public bool NeedShowLevelRushDialog(bool isFirstLevelEnd)
    {
        if (string.IsNullOrEmpty(ArchiveManager.GetString("ISFIRSTENTER")) && GameInfoManager.CreateInstance().highestPassedLevel == 1 && isFirstLevelEnd == true)
        {
            return true;
        }
        else if(!string.IsNullOrEmpty(ArchiveManager.GetString("ISFIRSTENTER")) && LevelRushManager.NeedShowNewLevelRush() && isFirstLevelEnd == false && GameInfoManager.CreateInstance().highestPassedLevel >= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Initializes the level-rush data and then shows the dialog.
    /// </summary>
    public void ShowLevelRushDialog(bool isFirstLevelEnd,VoidDelegate doClose, VoidDelegate doOther, bool isRestartLevelRush)
    {
        LevelRushManager.InitLevelRushData();
        ShowRushTipUi(doClose, doOther);
    }

    /// <summary>
    /// If ReSetLevelRushData allows it, this shows either the Santa gift flow or the level-rush
    /// tip. doOther runs whenever neither is started, and doClose is passed to whichever UI opens.
    /// During Santa gift time, the level buttons are refreshed first.
    /// </summary>
    private void ShowRushTipUi(VoidDelegate doClose, VoidDelegate doOther)
    {
        //这里计算圣诞节的打开圣诞树礼物对话框逻辑
        if (LevelRushManager.isSantaGiftTime)
        {
            mMapController.UpdateLevelBtn();
        }
        
        if (ReSetLevelRushData())
        {
            //这里计算圣诞节的打开圣诞树礼物对话框逻辑
            if (LevelRushManager.isSantaGiftTime)
            {
                LevelRushManager.SetLevelRushLevelId();
                if (mMapController.mLevelBtnList != null && mMapController.mLevelBtnList.Count >0)
                {
                    // Both gift box levels are stored as strings, and an empty value counts as 0.
                    // The gift flow starts only when both are positive. Each button is looked up
                    // by its "LevelStarBtn" name and may be null if it is not present in the
                    // scene.
                    string strGiftBox1 = ArchiveManager.GetString(CommonDefine.GIFTBOX1_LEVEL);
                    int clickedLevel1 = 0;
                    if (!string.IsNullOrEmpty(strGiftBox1))
                    {
                        clickedLevel1 = int.Parse(strGiftBox1);
                    }
                    string strGiftBox2 = ArchiveManager.GetString(CommonDefine.GIFTBOX2_LEVEL);
                    int clickedLevel2 = 0;
                    if (!string.IsNullOrEmpty(strGiftBox2))
                    {
                        clickedLevel2 = int.Parse(strGiftBox2);
                    }
                    if (clickedLevel1 > 0 && clickedLevel2 > 0)
                    {
                        Debug.Log("---------ShowRushTipUi clickedLevel1=" + clickedLevel1 + "---------clickedLevel2=" + clickedLevel2);
                        GameObject btn1 = GameObject.Find("LevelStarBtn" + clickedLevel1);
                        GameObject btn2 = GameObject.Find("LevelStarBtn" + clickedLevel2);
                        GiftBoxData.Instance.mIsLevelRushDialogShow = true;
                        santaGiftUi.StartSantaGift(btn1 == null ? null : btn1, btn2 == null ? null : btn2, doOther, doClose);
                    }
                    else if (doOther != null)
                    {
                        doOther();
                    }
                }
                else if (doOther != null)
                {
                    doOther();
                }
            }
            else
            {
                CommonTipUI.Instance.ShowLevelRushTip(doClose);
            }
        }
        else if (doOther != null)
        {
            doOther();
        }
    }
    /// <summary>
    /// Returns false once the highest passed level reaches 272, which skips the level-rush UI;
    /// otherwise it returns true.
    /// </summary>
    bool ReSetLevelRushData()
    {
        if(GameInfoManager.CreateInstance().highestPassedLevel >= 272)
        {
            return false;
        }
        return true;
    }
       
    /// <summary>
    /// 点爱心的动画
    /// </summary>
    void AddUnlimitedLifeParticle()
    {
        if (!MenuControl.isMenuMaskShow && mTimeSpan.TotalSeconds >= 0)
        {
            GameObject particle = Instantiate(m_UnlimitedLifeParticleFab, mLifeImage.transform) as GameObject;
            particle.transform.localPosition = Vector3.zero;
            particle.transform.localEulerAngles = Vector3.zero;
            particle.transform.localScale = new Vector3(100, 100, 100);
            Destroy(particle, 2f);
        }
        Invoke("HeartScaleAnim", 0.5f);
    }

    /// <summary>
    /// Tweens the heart to 1.3 over 0.2 seconds, then snaps it back to scale 1.
    /// </summary>
    void HeartScaleAnim()
    {
        mLifeImage.transform.DOScale(1.3f, 0.2f).OnComplete(() => {
            mLifeImage.transform.localScale = new Vector3(1, 1, 1);
        });
    }

    /// <summary>
    /// The first text uses the mTimeSpan that UpdateRightLife's IsInUnlimitedLife check has just
    /// computed, and each loop check refreshes it. Days are folded into hours: 1 day 3 h 5 m 9 s
    /// shows "27:05:09", and hours under 10 get a leading zero.
    /// </summary>
    IEnumerator UpdateUnLimitedTime()
    {        
        int hours0 = mTimeSpan.Days * 24 + mTimeSpan.Hours;
        string hoursStr0;
        if (hours0 >= 10)
        {
            hoursStr0 = hours0.ToString();
        }
        else
        {
            hoursStr0 = "0" + hours0.ToString();
        }
        mHeartText.text = hoursStr0 + ":" + mTimeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + mTimeSpan.Seconds.ToString().PadLeft(2,'0');
        while (IsInUnlimitedLife())
        {
            yield return new WaitForSeconds(1);
            int hours = mTimeSpan.Days * 24 + mTimeSpan.Hours;
            string hoursStr;
            if (hours >= 10)
            {
                hoursStr = hours.ToString();
            }
            else
            {
                hoursStr = "0" + hours.ToString();
            }
            mHeartText.text = hoursStr + ":" + mTimeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + mTimeSpan.Seconds.ToString().PadLeft(2, '0');
            // With less than a second left, it stops itself by name and switches to the normal
            // life countdown.
            if (mTimeSpan.TotalSeconds < 1)
            {
                StopCoroutine("UpdateUnLimitedTime");
                StartUpdateLifeTimeText();
            }
        }
    }

    /// <summary>
    /// On regaining focus, lives and coins are re-read, because both timers derive from the current
    /// time and stored values.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            UpdateLifeAndCoins();
        }
    }

    void UpdateLifeAndCoins()
    {
        UpdateRightLife();//更新爱心文字、按钮动画；恢复++的样式。
        if (CanRefreshCoinsNumber())
        {
            mCoinsText.text = GameInfoManager.CreateInstance().coinAmount.ToString();
        }
    }

    public void SetGiftBoxGone(int boxLevel)
    {
        mMapController.SetGiftBoxGone(boxLevel);
    }

    public void UpdateRightLife()
    {
        // When no end time is stored, AddUnlimitedLives(0) is called before the window check.
        string time = ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME);
        if (string.IsNullOrEmpty(time))
        {
            DottingUtils.GetInstance().AddUnlimitedLives(0);
        }

        if (IsInUnlimitedLife())
        {
            mUnlimitedLife.gameObject.SetActive(true);
            mHeartNumText.gameObject.SetActive(false);
            mLifeAddImage.gameObject.SetActive(false);
            mUnlimitedLife.gameObject.SetActive(true);
            // While the window is active and time remains, lives are filled to full.
            if (!GameInfoManager.CreateInstance().isLifeBarFull() && mTimeSpan.TotalSeconds > 0)
            {
                GameInfoManager.CreateInstance().AddLivesToFull();
                mLifeAddImage.gameObject.SetActive(false);
            }
            // Cancelling before InvokeRepeating keeps repeated UpdateRightLife calls from stacking
            // particle schedules. The first particle comes after 0.5 seconds, then one every 4
            // seconds.
            CancelInvoke("HeartScaleAnim");
            CancelInvoke("AddUnlimitedLifeParticle");
            InvokeRepeating("AddUnlimitedLifeParticle", 0.5f, 4);
            // Both timer coroutines are stopped before the unlimited one restarts, so only one
            // writes mHeartText.
            StopCoroutine("UpdateUnLimitedTime");
            StopCoroutine("waitForOneSecond");
            StartCoroutine("UpdateUnLimitedTime");
        }
        else
        {
            StopCoroutine("UpdateUnLimitedTime");
            CancelInvoke("AddUnlimitedLifeParticle");
            CancelInvoke("HeartScaleAnim");
            //非特殊体力
            StartUpdateLifeTimeText();
        }
    }
    
    /// <summary>
    /// Parses the stored end and start strings with Convert.ToDateTime. It returns true only when a
    /// start is stored, the current time is at or after it, and the current time is at or before
    /// the end. Once an end is stored, it also updates mTimeSpan, even when it returns false. When
    /// it returns true, it fills lives to full.
    /// </summary>
    bool IsInUnlimitedLife()
    {
        string endTime = ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME);
        string startTime = ArchiveManager.GetString(CommonDefine.GIFTBOX_UNLIMITEDLIFE_ENDTIME_START);
        if (string.IsNullOrEmpty(endTime))
        {
            return false;
        }

        DateTime date = System.Convert.ToDateTime(endTime);
        // Wrapping Ticks in TimeSpans makes the subtraction give the remaining time, which is
        // negative once the end has passed.
        TimeSpan timeEnd = new TimeSpan(date.Ticks);
        TimeSpan timeStart = new TimeSpan(CommonUtil.GetDateTime().Ticks);

        mTimeSpan = timeEnd.Subtract(timeStart);
        bool startTimeBefore = false;
        if(string.IsNullOrEmpty(startTime))
        {
            startTimeBefore = false;
        }
        else
        {
            DateTime dateStart = System.Convert.ToDateTime(startTime);
            startTimeBefore = CommonUtil.GetDateTime().CompareTo(dateStart) >= 0;
        }
        if (date.CompareTo(CommonUtil.GetDateTime()) >= 0 && startTimeBefore)
        {
            if (!GameInfoManager.CreateInstance().isLifeBarFull())
            {
                GameInfoManager.CreateInstance().AddLivesToFull();
            }
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// A new level rush takes priority over the end/rejoin tip, and the isInLevelRushRejoin flag
    /// records which of the two was chosen.
    /// </summary>
    private void LevelRushStartOrRestartDialogShow()
    {
        if (NeedShowLevelRushDialog(false))
        {
            ArchiveManager.SetBoolean("isInLevelRushRejoin", false);
            ShowLevelRushDialog(false, () =>
            {
                mMapController.UpdateLevelBtn();
            }, null, false);
        }
        else if (LevelRushManager.CanShowLevelRushEndDialog())
        {
            ArchiveManager.SetBoolean("isInLevelRushRejoin", true);
            CommonTipUI.Instance.ShowLevelRushRejoinTip(()=> {
                LevelRushManager.InitLevelRushData();
                LevelRushManager.SetLevelRushLevelId();
                mMapController.UpdateLevelBtn();
            });
        }
    }

    /// <summary>
    /// Returns false while coins are flying and true otherwise, so the coin text is not overwritten
    /// mid-flight.
    /// </summary>
    private bool CanRefreshCoinsNumber()
    {
        if (GameMapData.GetIsCoinsFlying())
        {
            return !GameMapData.GetIsCoinsFlying();
        }
        return true;
    }

    /// <summary>
    /// Swaps the menu for the leaving view and quits after 3 seconds through CallQuit.
    /// </summary>
    public void ShowQuit3SAnim()
    {
        CommonUtil.SetActiveSafe(mLeavingView, true);
        CommonUtil.SetActiveSafe(mMenuObj, false);
        Invoke("CallQuit", 3);
    }

    void CallQuit()
    {
        CommonUtil.CallQuit();
    }

}
