/*
 * Shows the lives dialog used when the player can neither pay coins nor watch a video. Its two
 * purchase buttons only show explanatory toasts. It keeps the same countdown to the next free life
 * and the same notification switch as the other lives dialogs. Start fills in the time left, and
 * Show starts the per-second countdown when SetStatus(true) came first. Closing dismisses the
 * dialog right away and, in game, loads the level map.
 */
using ZalvoRo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuyWithOutCoinsAd : BaseTipUI
{
	public Text lifeFullNeedTime;

	public Button notificationToggle;

	/// <summary>
	/// Tapping this only shows a not-enough-coins toast; no purchase happens.
	/// </summary>
	public Button noCoinsBtn;

	/// <summary>
	/// Tapping this only shows a toast saying no video can be watched.
	/// </summary>
	public Button noAdBtn;

	public Button closeButton;

	public Image NotificationCheckMark;

	private int mMinute;

	private int mSecond;

	private bool isInGame;

	private void Start()
	{
		noAdBtn.onClick.AddListener(OnNOAdButtonClick);
		noCoinsBtn.onClick.AddListener(OnNoCoinButtonClick);
		closeButton.onClick.AddListener(OnCloseButtonClick);
		notificationToggle.onClick.AddListener(OnNotificationToggleClick);
		base.OnBackClick = OnCloseButtonClick;
		int[] lifeTimeStamp = GameInfoManager.CreateInstance().GetLifeTimeStamp();
		if (lifeTimeStamp != null && lifeTimeStamp.Length == 2)
		{
			I2.Loc.Localize component = lifeFullNeedTime.gameObject.GetComponent<I2.Loc.Localize>();
			// The stamp {-1, -1} means lives are full and shows the "Full 5" term; any other pair
			// turns the localizer off and writes minutes:seconds directly.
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
		// Looked up once, before the loop, and reused on every tick.
		I2.Loc.Localize lifeFullNeedTimeLoc = lifeFullNeedTime.gameObject.GetComponent<I2.Loc.Localize>();
		// Example: a tick at 2:00 gives seconds -1, so it borrows to show 1:59. A tick at 0:01
		// shows 0:00, adds a life, and then either ends with "Full" (5 or more lives) or restarts
		// at 20:00.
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

	/// <summary>
	/// Unlike the coin and video dialogs, this close plays no hide animation and dismisses
	/// immediately.
	/// </summary>
	private void OnCloseButtonClick()
	{
		SoundControl.Instance.PlayButtonClick();
		DialogUIManager.Instance.DismissUI(this);
		if (isInGame)
		{
			StopAllCoroutines();
			GameData.Instance.LoadSence(SenceType.LevelMap);
		}
	}

	private void OnNoCoinButtonClick()
	{
		SoundControl.Instance.PlayButtonClick();
		AndroidMethodUtil.ShowToast(AndroidMethodUtil.ToastType.Toast_CoinNotEnough);
	}

	private void OnNOAdButtonClick()
	{
		SoundControl.Instance.PlayButtonClick();
		AndroidMethodUtil.ShowVideoCannotSeeToast();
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

	public void SetStatus(bool inGame)
	{
		isInGame = inGame;
	}

	public override void Show()
	{
		base.Show();
		SetNotificationStatus();
		if (isInGame)
		{
			// The countdown runs only in game, so SetStatus has to be called before Show.
			StartCoroutine("waitForOneSecond");
		}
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
