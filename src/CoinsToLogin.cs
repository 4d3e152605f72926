/*
 * Shows a dialog offering to log in to sync coins and logs an analytics event each time it
 * appears. A static callback registered through registerClosedDel is run and cleared when the
 * dialog is disabled or destroyed.
 */
using ZalvoRo;
using UnityEngine;
using UnityEngine.UI;

public class CoinsToLogin : BaseTipUI
{
	public Button CloseBtn;

	public Button ContuineBtn;

	private static VoidDelegate UIClosed;

	private void Start()
	{
		CloseBtn.onClick.AddListener(OnClosed);
		ContuineBtn.onClick.AddListener(OkBtnOnClick);
		base.OnBackClick = OnClosed;
	}

	private void OnClosed()
	{
		DialogUIManager.Instance.DismissUI(this);
	}

	public void registerClosedDel(VoidDelegate UIClosedDel)
	{
		UIClosed = UIClosedDel;
	}

	public override void Show()
	{
		base.Show();
		GaAnalyticsV4.SendGAData("FB Connect", "FB Login Show", "Sync Coins Show");
	}

	/// <summary>
	/// The callback is cleared after it runs, so whichever of disable or destroy comes first runs
	/// it, and only once.
	/// </summary>
	public void OnDisable()
	{
		base.OnDisable();
		if (UIClosed != null)
		{
			UIClosed();
			UIClosed = null;
		}
		SoundControl.Instance.PlayButtonClick();
	}

	public void OnDestroy()
	{
		if (UIClosed != null)
		{
			UIClosed();
			UIClosed = null;
		}
	}

	public void OnLoginSuccess()
	{
		DialogUIManager.Instance.DismissUI(this);
	}

	public void OkBtnOnClick()
	{
	}
}
