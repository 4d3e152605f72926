/*
 * Shows the dialog that grants one life for watching a rewarded video, with the same countdown and
 * notification switch as the coin dialog. Show adds this dialog's handlers to AdManager's static
 * reward events. The video button only asks AdManager to play a video. The life is granted later
 * in rewardVideoFinished, which is reached either through the event or through a static flag that
 * Update polls. After granting, CloseUI removes the handlers and dismisses the dialog. Closing
 * with the button also removes them and, in game, returns to the level map.
 */
using ZalvoRo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyLifeWithSeeAdUI : BaseTipUI
{
	public Text lifeFullNeedTime;

	/// <summary>
	/// Cached in Awake, so Start, which runs after it, and the countdown can use it without looking
	/// it up again.
	/// </summary>
	private I2.Loc.Localize lifeFullNeedTimeLoc;

	public Button notificationToggle;

	public Button getLifeBtnBySeeAdVideo;

	public Button closeButton;

	public GameObject buttonBehindView;

	private int mMinute;

	private int mSecond;

	private bool isRewardVideoRequestSuccessful;

	private string rewardVideoFailedMessage;

	/// <summary>
	/// Set by SetStatus, which must run before Show, since Show reads this field to decide whether
	/// to start the countdown.
	/// </summary>
	private bool isInGame;

	public Image NotificationCheckMark;

	public GameObject tipCanvasAnimObject;

	private void Awake()
	{
		lifeFullNeedTimeLoc = lifeFullNeedTime.gameObject.GetComponent<I2.Loc.Localize>();
	}

	private void Start()
	{
		getLifeBtnBySeeAdVideo.onClick.AddListener(OnSeeVideoButtonClick);
		closeButton.onClick.AddListener(OnCloseButtonClick);
		notificationToggle.onClick.AddListener(OnNotificationToggleClick);
		// Also switched on in Show, so the backing object is active whenever the dialog appears.
		buttonBehindView.gameObject.SetActive(true);
		base.OnBackClick = OnCloseButtonClick;
		int[] lifeTimeStamp = GameInfoManager.CreateInstance().GetLifeTimeStamp();
		if (lifeTimeStamp != null && lifeTimeStamp.Length == 2)
		{
			// {-1, -1} stands for full lives and gets the localized full term. Any other pair
			// disables the localizer, so the raw minutes:seconds text is what is shown.
			if (lifeTimeStamp[0] == -1 && lifeTimeStamp[1] == -1)
			{
				if (!lifeFullNeedTimeLoc.enabled)
				{
					lifeFullNeedTimeLoc.Term = "Full 5";
					lifeFullNeedTimeLoc.enabled = true;
					lifeFullNeedTime.FontTextureChanged();
				}
			}
			else
			{
				if (lifeFullNeedTimeLoc.enabled)
				{
					lifeFullNeedTimeLoc.enabled = false;
				}
				mMinute = lifeTimeStamp[0];
				mSecond = lifeTimeStamp[1];
				lifeFullNeedTime.text = mMinute + ":" + mSecond;
			}
		}
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
		AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
		AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
	}

	private void OnCloseButtonClick()
	{
		SoundControl.Instance.PlayButtonClick();
		StartCoroutine(DelayOnCloseButtonClick());
	}

	private IEnumerator DelayOnCloseButtonClick()
	{
		tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		DialogUIManager.Instance.DismissUI(this);
		AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
		AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
		if (isInGame)
		{
			StopAllCoroutines();
			GameData.Instance.LoadSence(SenceType.LevelMap);
		}
	}

	/// <summary>
	/// The callback passed to ShowVideo only logs the click and, in game, stops the countdown. No
	/// life is added here; that waits for rewardVideoFinished.
	/// </summary>
	private void OnSeeVideoButtonClick()
	{
		SoundControl.Instance.PlayButtonClick();
		QMonoSingleton<AdManager>.Instance().ShowVideo(delegate(string tag)
		{
			GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_CLICK_GETLIVES, null);
			if (isInGame)
			{
				StopAllCoroutines();
			}
		});
	}

	private void OnNotificationToggleClick()
	{
		SoundControl.Instance.PlayButtonClickNoTimeLimit();
		Vector3 localPosition = NotificationCheckMark.transform.localPosition;
		if (PlayerPrefs.GetInt(CommonDefine.NOTICE) == 1)
		{
			PlayerPrefs.SetInt(CommonDefine.NOTICE, 0);
			NotificationCheckMark.transform.localPosition = new Vector3(-40f, localPosition.y, localPosition.z);
			LocalNotification.CancelTimeFullNotification();
		}
		else
		{
			PlayerPrefs.SetInt(CommonDefine.NOTICE, 1);
			NotificationCheckMark.transform.localPosition = new Vector3(40f, localPosition.y, localPosition.z);
			LocalNotification.PrepareNotification();
		}
	}

	/// <summary>
	/// Adds exactly one life (unlike the coin dialog, which fills lives to full), stops the
	/// countdown, and shows the result dialog with false for the coin flag. CloseUI then removes
	/// the handlers and dismisses this dialog.
	/// </summary>
	private void rewardVideoFinished(string tag)
	{
		GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_REWARD_GETLIVES, null);
		GameInfoManager.CreateInstance().AddLives(1, true);
		StopAllCoroutines();
		CommonTipUI.Instance.ShowPurchaseLifeFullDialog(isInGame, false, ID);
		CloseUI();
	}

	private void CloseUI()
	{
		AdManager.rewardVideoFinishedHandler -= rewardVideoFinished;
		AdManager.rewardVideoFailedHandler -= rewardVideoFailed;
		DialogUIManager.Instance.DismissUI(this);
	}

	private void rewardVideoFailed(string tag)
	{
	}

	public void SetStatus(bool inGame)
	{
		isInGame = inGame;
	}

	public override void Show()
	{
		base.Show();
		GaAnalyticsV4.SendGAData(GaAnalyticsV4.REWARD_UNITY_CATEGORY, GaAnalyticsV4.REWARD_FILLED_GETLIVES, null);
		// Added on each showing, as every close removes them. These static handlers must be removed
		// in every exit path, or a later video reward would call into a destroyed dialog.
		AdManager.rewardVideoFinishedHandler += rewardVideoFinished;
		AdManager.rewardVideoFailedHandler += rewardVideoFailed;
		buttonBehindView.gameObject.SetActive(true);
		if (isInGame)
		{
			StartCoroutine("waitForOneSecond");
		}
		SetNotificationStatus();
	}

	public void TimeChanaged(string timeStr)
	{
		lifeFullNeedTime.text = timeStr;
	}

	private bool NotReachableNetWork()
	{
		return Application.internetReachability == NetworkReachability.NotReachable;
	}

	/// <summary>
	/// Ticks once a second, borrowing a minute when the seconds drop below 0. Example: a tick at
	/// 0:10 shows 0:09, using the ':0' padding. At 0:00 a life is added; the loop ends with the
	/// full label if lives reach 5, otherwise it restarts at 20:00.
	/// </summary>
	private IEnumerator waitForOneSecond()
	{
		while (mSecond >= 0 && mMinute >= 0)
		{
			yield return new WaitForSeconds(1f);
			if (GameInfoManager.CreateInstance().isLifeBarFull())
            {
                lifeFullNeedTimeLoc.Term = "Full";
				StopAllCoroutines();
			}
			mSecond--;
			if (mSecond >= 0)
			{
				if (mSecond < 10)
				{
					if (lifeFullNeedTimeLoc.enabled)
					{
						lifeFullNeedTimeLoc.enabled = false;
					}
					lifeFullNeedTime.text = mMinute + ":0" + mSecond;
					if (mSecond == 0 && mMinute == 0)
					{
						GameInfoManager.CreateInstance().AddLives(1, true);
						if (GameInfoManager.CreateInstance().lifeAmount >= 5)
						{
							lifeFullNeedTimeLoc.Term = "Full";
							break;
						}
						mMinute = 20;
						mSecond = 0;
					}
				}
				else
				{
					if (lifeFullNeedTimeLoc.enabled)
					{
						lifeFullNeedTimeLoc.enabled = false;
					}
					lifeFullNeedTime.text = mMinute + ":" + mSecond;
				}
			}
			else
			{
				mMinute--;
				if (mMinute >= 0)
				{
                    if (lifeFullNeedTimeLoc.enabled)
                    {
                        lifeFullNeedTimeLoc.enabled = false;
                    }
					mSecond = 59;
					lifeFullNeedTime.text = mMinute + ":" + mSecond;
				}
			}
		}

	}

	private void SetNotificationStatus()
	{
		if (PlayerPrefs.GetInt(CommonDefine.NOTICE) == 1)
		{
			NotificationCheckMark.transform.localPosition = new Vector3(40f, 0f, 0f);
		}
		else
		{
			NotificationCheckMark.transform.localPosition = new Vector3(-40f, 0f, 0f);
		}
	}

	/// <summary>
	/// Called every frame. PressBack comes from the base class. When AdManager raises
	/// rewardVideoFinishedHandlerisNull, the flag is cleared before the reward runs, so one raised
	/// flag grants exactly one life.
	/// </summary>
	private void Update()
	{
		PressBack();
		if (AdManager.rewardVideoFinishedHandlerisNull)
		{
			AdManager.rewardVideoFinishedHandlerisNull = false;
			rewardVideoFinished(null);
		}
	}
}
