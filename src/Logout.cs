/*
 * Dialog that shows the current UUID; close and back dismiss it through DialogUIManager, logout
 * calls FBManager.LogOut first, and destroying it plays the button click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Logout : ZalvoRo.BaseTipUI {

	public Text FBUserId;

	// Use this for initialization
	void Start () {
		FBUserId.text = "FB: " + UserManager.Instance.UUID;
		OnBackClick = CloseOnClick;
	}

	//点击关闭
	public void CloseOnClick() {
		DismissSelf();
	}

	//点击退出
	public void LogoutOnclicked() {
		FBManager.Instance.LogOut();
		DismissSelf();
	}

	private void DismissSelf() {
		DialogUIManager.Instance.DismissUI(this);
	}


	private void OnDestroy() {
        ZalvoRo.SoundControl.Instance.PlayButtonClick();
    }
}
