/*
 * Shows the dialog that refills lives to full for 25 coins, with a countdown to the next free life
 * and a switch for the lives-full notification. Start reads the remaining time from
 * GameInfoManager and shows either the localized full label or minutes:seconds. Show runs a
 * per-second countdown coroutine, but only if SetIsInGame(true) was called first. The pay and
 * close buttons both play the hide animation, wait for it, then dismiss the dialog; in game,
 * closing also loads the level map.
 */
using ZalvoRo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyLifeWithCoins : BaseTipUI
{
	public Text lifeFullNeedTime;

	public Button notificationToggle;

	public Button getLifeBtnByCoins;

	public Button closeButton;

	public Image NotificationCheckMark;

	public Text buyLifeUseCoinsText;

	/// <summary>
	/// Minutes and seconds left until the next life: set in Start from the time stamp, then counted
	/// down by waitForOneSecond.
	/// </summary>
	private int mMinute;

	private int mSecond;

	private bool isInGame;

	public GameObject tipCanvasAnimObject;

	private void Start()
	{
		getLifeBtnByCoins.onClick.AddListener(OnPayCoinButtonClick);
		closeButton.onClick.AddListener(OnCloseButtonClick);
		notificationToggle.onClick.AddListener(OnNotificationToggleClick);
		base.OnBackClick = OnCloseButtonClick;
		// This 25 has to match the amount passed to SpendCoins in DelayOnPayCoinButtonClick.
		buyLifeUseCoinsText.text = "x" + 25;
		int[] lifeTimeStamp = GameInfoManager.CreateInstance().GetLifeTimeStamp();
		if (lifeTimeStamp != null && lifeTimeStamp.Length == 2)
		{
			I2.Loc.Localize component = lifeFullNeedTime.gameObject.GetComponent<I2.Loc.Localize>();
			// A stamp of {-1, -1} means lives are full, so the localizer is switched on with the
			// full term. Otherwise the localizer is switched off, so the minutes:seconds text set
			// below is not replaced by a translation.
			if (lifeTimeStamp[0] == -1 && lifeTimeStamp[1] == -1)
			{
				if (!component.enabled)
				{
					component.Term = "Full 5";
					component.enabled = true;
					lifeFullNeedTime.FontTextureChanged();
				}
			}
			else
			{
				if (component.enabled)
				{
					component.enabled = false;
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
	}

	private IEnumerator waitForOneSecond()
	{
		// Each pass waits one second and then takes one second off, borrowing a minute when
		// seconds drop below 0. Example: a tick at 1:00 makes the seconds -1, so the minute
		// becomes 0 and the seconds 59, and 0:59 is shown. A tick at 0:01 shows 0:00 and adds a
		// life. The loop then either ends with the full label (5 or more lives) or restarts at
		// 20:00, which the next tick shows as 19:59.
		while (mSecond >= 0 && mMinute >= 0)
		{
			yield return new WaitForSeconds(1f);
			I2.Loc.Localize lifeFullNeedTimeLoc = lifeFullNeedTime.gameObject.GetComponent<I2.Loc.Localize>();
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
					mSecond = 59;
					if (lifeFullNeedTimeLoc.enabled)
					{
						lifeFullNeedTimeLoc.enabled = false;
					}
					lifeFullNeedTime.text = mMinute + ":" + mSecond;
				}
			}
		}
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
		if (isInGame)
		{
			StopAllCoroutines();
			GameData.Instance.LoadSence(SenceType.LevelMap);
		}
	}

	private void OnPayCoinButtonClick()
	{
		SoundControl.Instance.PlayButtonClick();
		StartCoroutine(DelayOnPayCoinButtonClick());
	}

	private IEnumerator DelayOnPayCoinButtonClick()
	{
		tipCanvasAnimObject.GetComponent<Animation>().Play("HideTipCanvasAnim");
		yield return new WaitForSeconds(CommonDefine.hideTipCanvasAnimWaitSec);
		GameInfoManager.CreateInstance().AddLivesToFull();
		GameInfoManager.CreateInstance().SpendCoins(25);
		// Both branches show the same purchase dialog with true for the coin purchase; in game,
		// the countdown is stopped first.
		if (!isInGame)
		{
			CommonTipUI.Instance.ShowPurchaseLifeFullDialog(isInGame, true, ID);
		}
		else
		{
			StopAllCoroutines();
			CommonTipUI.Instance.ShowPurchaseLifeFullDialog(isInGame, true, ID);
		}
		DialogUIManager.Instance.DismissUI(this);
	}

	private void OnNotificationToggleClick()
	{
		SoundControl.Instance.PlayButtonClickNoTimeLimit();
		Vector3 localPosition = NotificationCheckMark.transform.localPosition;
		// GetInt returns 0 for a missing key, so the first click turns notifications on. A
		// check-mark x of 40 means on and -40 means off, the same as in SetNotificationStatus.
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

	public void SetIsInGame(bool inGame)
	{
		isInGame = inGame;
	}

	public override void Show()
	{
		base.Show();
		SetNotificationStatus();
		if (isInGame)
		{
			// The coroutine is started only in game; otherwise the text stays as Start left it,
			// unless TimeChanaged overwrites it.
			StartCoroutine("waitForOneSecond");
		}
	}

	private bool NotReachableNetWork()
	{
		return Application.internetReachability == NetworkReachability.NotReachable;
	}

	public void TimeChanaged(string timeStr)
	{
		lifeFullNeedTime.text = timeStr;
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
}
