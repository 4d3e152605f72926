/*
 * Drives a drop-down settings menu. The menu slides its background panel with DOTween and fades
 * four item images, which are Sound, Music, Feedback-or-cancel and Facebook. Sound and music
 * switches are stored in PlayerPrefs. The back key opens the quit dialog during play, or the exit
 * confirmation elsewhere. Facebook login is started here, and the IRequestListener callbacks show
 * the success, first-login or failure dialogs through DialogUIManager. After a successful sync,
 * either the in-game props or the map is refreshed. The private isShowMenuItems flag gates every
 * item click and decides which way the fade coroutine runs.
 */
using DG.Tweening;
using ZalvoRo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuControl : MonoBehaviour,IRequestListener {
    public GameObject mMenuBgObj;

    public GameObject mMenuItemsObj;

    public GameObject mBackground;

    public Sprite soundOpen;

    public Sprite soundClose;

    public Sprite musicOpen;

    public Sprite musicClose;

    public Sprite menuCancel;

    public Sprite FBLogined;

    public Sprite FBLogouted;

    public Button mMenuButton;

    /// <summary>
    /// True from PopupMenu until PackUpMenu. The item handlers ignore clicks while it is false,
    /// because the closed items are only made transparent and are not disabled.
    /// </summary>
    private bool isShowMenuItems = false;

    private Tweener tweener;

    public bool isPlayGame;
    
    private Image SoundButton,MusicButton,FeedbackButton,FacebookButton;

    /// <summary>
    /// Set by ShowConnectingDialog and not cleared after dismissal, so the null checks below only
    /// tell whether this component ever created a connecting dialog.
    /// </summary>
    GameObject connectingDialog=null;
    GameObject FristConnectingGetCoinsDialog = null;
    GameObject connectingSuccessDialog = null;
    GameObject connectingFailedDialog = null;
    private LoginConnecting logCon;
    /// <summary>
    /// Static mirror of the background mask: true while the menu is open, and reset to false on
    /// every Start.
    /// </summary>
    public static bool isMenuMaskShow = false;
    // Use this for initialization
    void Start () {
        tweener = mMenuBgObj.GetComponent<Image>().transform.DOLocalMoveY(460f, 1).SetEase(Ease.OutElastic);
        tweener.SetAutoKill(false);
        tweener.Pause();
        tweener.OnComplete(() => {
        });

        SoundButton = mMenuItemsObj.transform.Find("SoundButton").GetComponent<Image>();
        MusicButton = mMenuItemsObj.transform.Find("MusicButton").GetComponent<Image>();
        FeedbackButton = mMenuItemsObj.transform.Find("FeedbackButton").GetComponent<Image>();
        FacebookButton = mMenuItemsObj.transform.Find("FacebookButton").GetComponent<Image>();

        if (isPlayGame)
            FeedbackButton.sprite = menuCancel;

        // An empty UUID counts as logged out and shows the logged-out Facebook sprite.
        if (UserManager.Instance.UUID == string.Empty)
            FacebookButton.sprite = FBLogouted;
        else
            FacebookButton.sprite = FBLogined;


        // A default of -1 detects a key that was never written, so on first run both sound and
        // music start on.
        if (PlayerPrefs.GetInt(CommonDefine.SOUND, -1) == -1)
        {
            PlayerPrefs.SetInt(CommonDefine.SOUND, 1);
        }

        if (PlayerPrefs.GetInt(CommonDefine.MUSIC, -1) == -1)
        {
            PlayerPrefs.SetInt(CommonDefine.MUSIC, 1);
        }

        // Only a stored 1 means on; any other value turns sound off.
        if (PlayerPrefs.GetInt(CommonDefine.SOUND) == 1)
        {
            SoundButton.sprite = soundOpen;
            SoundControl.Instance.SoundON();
        }else
        {
            SoundButton.sprite = soundClose;
            SoundControl.Instance.SoundOFF();
        }

        if (PlayerPrefs.GetInt(CommonDefine.MUSIC) == 1)
        {
            MusicButton.sprite = musicOpen;
            MusicControl.Instance.MusicON();
        }
        else
        {
            MusicButton.sprite = musicClose;
            MusicControl.Instance.MusicOFF();
        }

        MusicControl.Instance.PlayBackgroundMusic();

        isMenuMaskShow = false;
    }
	
	// Update is called once per frame
	void Update () {
        // Refreshed every frame, so a login or logout done elsewhere shows up without reopening
        // the menu.
        if (UserManager.Instance.UUID == string.Empty)
            FacebookButton.sprite = FBLogouted;
        else
            FacebookButton.sprite = FBLogined;

        if( (Application.platform == RuntimePlatform.Android && Input.GetKeyDown (KeyCode.Escape)) 
            || Input.GetKeyDown(KeyCode.Escape))
        { 
            Debug.Log("menucontrol back click IsLoginProgress = " + LoginManager.Instance.IsLoginProgress);
            // Back is ignored entirely while a tip, a special tip or a login is in progress.
            if (!GameData.Instance.isShowTip && !GameData.Instance.isHaveSpecialTip
                && !LoginManager.Instance.IsLoginProgress)
            { 
                // During play, back opens the quit dialog unless the tutorial is running or any
                // inside-props teach instance exists.
                if (isPlayGame){
                    if(TeachManager.Instance != null && TeachManager.Instance.isInTeach) 
                    {
                        Debug.Log("back btn clicked, but in teach~");
                    } else if (TeachInSidePropsManager.Instance != null) {
                        Debug.Log("back btn clicked, but in inside props teach~ ");
                    } else {
                        GameController.Instance.ShowQuitGame(false);
                    }
                }
                else{
					if (GiftBoxData.Instance.mInGiveTipUI) { 
						Debug.Log ("back btn clicked, MenuControl~");
						// This return leaves Update early, so the menu-button enabling below is
						// skipped for this frame.
						return;
					}

                    LocalNotification.PrepareEnterGameNotification();

                    // A local event record is saved and the enter-game notification is prepared
                    // before the exit confirmation is shown.
                    EventItemUtil.GetInstance().SaveEventItemToLocal("3", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, -1);
                    Debug.Log("back btn clicked, MenuControl~");
                    CommonTipUI.Instance.ShowExitConfirmTip();
                }
            }
        }

        // The same condition guards MenuOnClick. The button is disabled while the game is
        // processing, during the tutorial, or while an inside-props teach coexists with a game
        // controller.
        if((GameController.Instance != null && GameController.Instance.InProcessing) 
            || (TeachManager.Instance != null && TeachManager.Instance.isInTeach)
            || (TeachInSidePropsManager.Instance != null && GameController.Instance != null)
        ){
            mMenuButton.enabled = false;
        }else{
            mMenuButton.enabled = true;
        }
    }

    public void MenuOnClick()
    {
        // The analytics event is sent on every menu click made while logged out, whether it opens
        // or closes the menu.
        if (UserManager.Instance.UUID == string.Empty) {
            GaAnalyticsV4.SendGAData("FB Connect", "FB Login Show", "FB Setting");
        }
        if((GameController.Instance != null && GameController.Instance.InProcessing) 
            || (TeachManager.Instance != null && TeachManager.Instance.isInTeach)
            || (TeachInSidePropsManager.Instance != null && GameController.Instance != null)
        ){
            return;
        }

        
        // Toggles the menu, and moves the mask and isMenuMaskShow along with it.
        if (isShowMenuItems)
        {
            PackUpMenu();
            mBackground.SetActive(false);
            isMenuMaskShow = false;
        }
        else
        {
            PopupMenu();
            mBackground.SetActive(true);
            isMenuMaskShow = true;
        }
        
        SoundControl.Instance.PlayDialogButtonClick();
    }

    /// <summary>
    /// Slides the panel down to y = 100 over 0.5 s. When the slide completes, all four items are
    /// forced to alpha 0, in case the staggered fades have not reached it.
    /// </summary>
    public void PackUpMenu()
    {
        isShowMenuItems = false;

		mMenuBgObj.GetComponent<Image>().transform.DOLocalMoveY(100f, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
			Color itemColor = SoundButton.color;
			itemColor.a = 0;
			SoundButton.color = itemColor;
			MusicButton.color = itemColor;
			FeedbackButton.color = itemColor;
			FacebookButton.color = itemColor;
		});
        // The flag is set before this call because the coroutine reads it to choose the fade
        // direction.
        StartCoroutine("DelayShowItems",0);
    }

    public void PopupMenu()
    {
        isShowMenuItems = true;
		// Slides the panel up to y = 580 with an elastic ease, then pins all four items at full
		// alpha.
		mMenuBgObj.GetComponent<Image>().transform.DOLocalMoveY(580f, 0.5f).SetEase(Ease.OutElastic).OnComplete(()=> {
			Color itemColor = SoundButton.color;
			itemColor.a = 1;
			SoundButton.color = itemColor;
			MusicButton.color = itemColor;
			FeedbackButton.color = itemColor;
			FacebookButton.color = itemColor;
		});
        StartCoroutine("DelayShowItems",0);
    }

    /// <summary>
    /// All fades start together, so their durations set the order. On opening, the items take 0.1,
    /// 0.25, 0.4 and 0.5 s, so Sound is fully shown first and Facebook last. On closing, they take
    /// 0.2, 0.15, 0.1 and 0.05 s, so Facebook vanishes first.
    /// </summary>
    IEnumerator DelayShowItems(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if (isShowMenuItems)
        {
            ToAlpha(SoundButton, 1.0f, 0.1f);
            ToAlpha(MusicButton, 1.0f, 0.25f);
            ToAlpha(FeedbackButton, 1.0f, 0.4f);
            ToAlpha(FacebookButton, 1.0f, 0.50f);
        }
        else
        {
            ToAlpha(SoundButton, 0.0f, 0.2f);
            ToAlpha(MusicButton, 0.0f, 0.15f);
            ToAlpha(FeedbackButton, 0.0f, 0.1f);
            ToAlpha(FacebookButton, 0.0f, 0.05f);
        }
    }
    /// <summary>
    /// Toggles sound and writes the new state back. A stored 1 becomes 0, and any other value
    /// becomes 1.
    /// </summary>
    public void SoundOnClick()
    {
        if (!isShowMenuItems)
            return;

        int isOpenSound = PlayerPrefs.GetInt(CommonDefine.SOUND);

        if (isOpenSound == 1)
        {
            isOpenSound = 0;

            SoundButton.sprite = soundClose;
            SoundControl.Instance.SoundOFF();
        }
        else
        {
            isOpenSound = 1;

            SoundButton.sprite = soundOpen;
            SoundControl.Instance.SoundON();
        }

        PlayerPrefs.SetInt(CommonDefine.SOUND, isOpenSound);

        SoundControl.Instance.PlayButtonClick();
    }

    /// <summary>
    /// Works the same way as SoundOnClick, but for the music key and MusicControl.
    /// </summary>
    public void MusicOnClick()
    {
        if (!isShowMenuItems)
            return;

        int isOpenMusic = PlayerPrefs.GetInt(CommonDefine.MUSIC);

        if (isOpenMusic == 1)
        {
            isOpenMusic = 0;

            MusicButton.sprite = musicClose;
            MusicControl.Instance.MusicOFF();
        }
        else
        {
            isOpenMusic = 1;

            MusicButton.sprite = musicOpen;
            MusicControl.Instance.MusicON();
        }

        PlayerPrefs.SetInt(CommonDefine.MUSIC, isOpenMusic);

        SoundControl.Instance.PlayButtonClick();
    }

    

    public void FeedbackOnClick()
    {
        if (!isShowMenuItems)
            return;

        SoundControl.Instance.PlayDialogButtonClick();

        // During play, this button carries the cancel sprite and leads to the quit dialog.
        // Elsewhere it opens a feedback email that includes the app version. Both paths close the
        // menu first.
        if (isPlayGame)
        {
            BackgroundOnClick();
            GameController.Instance.ShowQuitGame(true);
        }
        else
        {
            BackgroundOnClick();
            AndroidMethodUtil.FeedBackEmail(CommonDefine.FEEDBACK_EMAIL, Application.version);
        }
    }

    /// <summary>
    /// While logged out, this starts a login with this object as the listener and shows the
    /// connecting dialog from the callback. While logged in, it shows the user info dialog instead.
    /// </summary>
    public void FBLoginOnClick()
    {
        SoundControl.Instance.PlayButtonClick();
        if (UserManager.Instance.UUID == string.Empty)
        {
            GaAnalyticsV4.SendGAData("FB Connect", "FB Login Click", "FB Setting");
            LoginManager.Instance.LoginClick(this, () => {
                ShowConnectingDialog();
            });
        }
        else {
            GameObject dialog = Resources.Load("Prefabs/Facebook/UserloginInfo") as GameObject;

            GameObject obj = GameObject.Instantiate(dialog);
            // Placed under the same parent as the menu, with zero offsets so it stretches to fill
            // that parent, then centred at unit scale.
            obj.transform.parent = transform.parent;
            obj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            obj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

            obj.transform.localPosition = new Vector3(0f, 0f, 0f);
            obj.transform.localScale = Vector3.one;
            Logout logoutDialog = obj.GetComponent<Logout>();
			DialogUIManager.Instance.ShowDialogUI(logoutDialog, DialogUIManager.ShowType.Append);
        }
    }  

    /// <summary>
    /// Tweens only the alpha of the Image colour through a getter and setter, over 1 s unless a
    /// duration is given.
    /// </summary>
    void ToAlpha(Image button,float toAlpha,float animTime=1.0f)
    {
        DOTween.ToAlpha(() => button.color, x => button.color = x, toAlpha, animTime);
    }

    
    /// <summary>
    /// Used both for taps on the mask and to close the menu before another action.
    /// </summary>
    public void BackgroundOnClick()
    {
        PackUpMenu();
        mBackground.SetActive(false);
        isMenuMaskShow = false;
    }


    /// <summary>
    /// Unity calls this on both pause and resume, and pauseStatus is ignored, so the language is
    /// reinitialised and the notification prepared both times.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        LanguageUtils.InitLanguage();

        LocalNotification.PrepareEnterGameNotification();
    }

    private void ShowConnectingDialog()
    {
        GameObject dialog = Resources.Load("Prefabs/Facebook/server_connecting") as GameObject;

        connectingDialog = GameObject.Instantiate(dialog);
        connectingDialog.transform.parent = transform.parent;
        connectingDialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        connectingDialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

        connectingDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
        connectingDialog.transform.localScale = Vector3.one;
        // logCon is kept because it is the target dismissed by the result handlers, and its ID
        // groups the dialogs they open.
        logCon = connectingDialog.GetComponent<LoginConnecting>();
		DialogUIManager.Instance.ShowDialogUI(logCon, DialogUIManager.ShowType.Append);
        
    }

	public virtual void FbLoginSuccess(){
        Debug.Log("MenuControl FbLoginSuccess");
	}

    public virtual void FbLoginFailed() {
        if (null != connectingDialog)
        {
			DialogUIManager.Instance.DismissUI(logCon);
        }
    }

    /// <summary>
    /// Expects resp to be a SyncUserInfoResp. A first login shows the coins dialog, tagged as a
    /// menu login and grouped under the connecting dialog. A later login shows only a toast. Either
    /// way, the connecting dialog is then dismissed and the visible scene is refreshed.
    /// </summary>
    public virtual void OnRequestSuccess(System.Object resp)
    {
        Debug.Log("loading login OnRequestSuccess " + resp);
        SyncUserInfoResp syncResp = resp as SyncUserInfoResp;
        if (syncResp.IsFirstLogin == 1)
        {
            GameObject dialog = Resources.Load("Prefabs/Facebook/connect_success_get_coins") as GameObject;

            FristConnectingGetCoinsDialog = GameObject.Instantiate(dialog);
            FristConnectingGetCoinsDialog.transform.parent = transform.parent;
            FristConnectingGetCoinsDialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            FristConnectingGetCoinsDialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

            FristConnectingGetCoinsDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
            FristConnectingGetCoinsDialog.transform.localScale = Vector3.one;
            ConnectServerDialog suc = FristConnectingGetCoinsDialog.GetComponent<ConnectServerDialog>();
            suc.setSource(LoginManager.LoginType.Menulogin);
            // Reads logCon, so ShowConnectingDialog must have run before this callback.
            suc.ParentGroup = logCon.ID;

            DialogUIManager.Instance.ShowDialogUI(suc, DialogUIManager.ShowType.Append);
        }
        else
        {
            AndroidMethodUtil.ShowAndroidToast(LanguageUtils.Get("Server_Connect_Successed", false, 0));
        }


        if (null != connectingDialog)
        {
            DialogUIManager.Instance.DismissUI (logCon);
        }


        if (isPlayGame)
        {
            // In game, the props UI is looked up by scene path and refreshed only if it is found,
            // and the user manager is flagged to merge server data.
            GameObject propsObj = GameObject.Find("UICamera/GameCanvas/Props");
            if (null != propsObj)
            {
                GamePropsUI propsUI = propsObj.GetComponent<GamePropsUI>();

                propsUI.UpdatePropsNumber();
                propsUI.RefreshPropStatus();

                UserManager.Instance.GameLoginNeedMergeServerData = true;
            }
        }
        else {
            // On the map, the jewel box is reinitialised, the view jumps to the current position
            // and the daily spinner status is updated.
            if (null != GameObject.Find("Canvas/ScrollView/Content"))
            {
                MapBackgroundControl mapBackgroundControl = GameObject.Find("Canvas/ScrollView/Content").GetComponent<MapBackgroundControl>();
                mapBackgroundControl.InitJewelBox();
                mapBackgroundControl.GoToPositionOnClick(true);
                MapTopPanelControl.Instance.GetDailySpinnerButton().GetComponent<DailySpinnerButton>().UpdateStatus();
            }
        }
    }

    public virtual void OnRequestError(object request, string error, string msg)
    {
        GaAnalyticsV4.SendGAData("FB Connect", "Connection Failed", null);
        ConnectFailed();
    }

    /// <summary>
    /// Shows the failure dialog grouped under the connecting dialog's ID, then dismisses the
    /// connecting dialog. This also depends on logCon already being set.
    /// </summary>
    void ConnectFailed()
    {
        GameObject dialog = Resources.Load("Prefabs/Facebook/connect_server_failed") as GameObject;

        connectingFailedDialog = GameObject.Instantiate(dialog);
        connectingFailedDialog.transform.parent = transform.parent;
        connectingFailedDialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        connectingFailedDialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

        connectingFailedDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
        connectingFailedDialog.transform.localScale = Vector3.one;
        ConnectServerDialog fail = connectingFailedDialog.GetComponent<ConnectServerDialog>();
        fail.ParentGroup = logCon.ID;
		DialogUIManager.Instance.ShowDialogUI(fail, DialogUIManager.ShowType.Append);

        if (null != connectingDialog)
        {
			DialogUIManager.Instance.DismissUI(logCon);
        }
    }
}
