/*
 * Drives a Facebook login button: it picks the button sprite by user type, logs the click, and
 * asks LoginManager to log in, showing a connecting dialog first. As the request listener, it
 * receives the server sync result and then shows a first-login coin dialog, loads the next scene
 * or refreshes the map, or shows a failure dialog. Each result dialog is loaded from Resources,
 * parented under the shared dialog parent, stretched to fill it and registered with
 * DialogUIManager in the connecting dialog's group. The connecting dialog is then dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ZalvoRo;
public class FBLogin : MonoBehaviour, IRequestListener
{

    public Image LoginButton;

    public Text LoginText;

    public Sprite FBFirstLoginSprite;

    public Sprite FBDefaultLoginSprite;

    /// <summary>
    /// Static, so all instances share it and only the first one to wake while it is null sets it;
    /// later buttons reuse that parent even if they sit elsewhere.
    /// </summary>
    public static Transform dialogParent;

    private GameObject connectingDialog;

    private GameObject FristConnectingGetCoinsDialog;

    private GameObject connectingSuccessDialog;

    private GameObject connectingFailedDialog;

    public LoginManager.LoginType loginType;

    public UnityEvent OnSuccess;

    [HideInInspector]
    public LoginConnecting logCon;

    public BaseTipUI mParentUI;

    void Awake()
    {
        if (dialogParent == null)
        {
            dialogParent = transform.parent;
        }
    }

    // Use this for initialization
    void Start()
    {
        // A user type of "0" gets the first-login sprite; any other value, including empty, gets
        // the default one.
        if (UserManager.Instance.UserType == "0")
        { 
            LoginButton.sprite = FBFirstLoginSprite;
        }
        else
        {
            LoginButton.sprite = FBDefaultLoginSprite;
        }
    }

    public void FBLoginOnclick()
    {
        SoundControl.Instance.PlayButtonClick();
        // Only loading and map coin-change logins are reported to analytics; menu logins send
        // nothing.
        switch(loginType)
        {
            case LoginManager.LoginType.LoadingLogin:
                GaAnalyticsV4.SendGAData("FB Connect", "FB Login Click", "FB Connect Show");
                break;
            case LoginManager.LoginType.MapCoinsChangedLogin:
                GaAnalyticsV4.SendGAData("FB Connect", "FB Login Click", "Sync Coins Show");
                break;
        }
        // The callback runs inside LoginManager's coroutine only after the network check passes,
        // and the coroutine waits half a second after it before the Facebook call.
        LoginManager.Instance.LoginClick(this, () =>
        {
            ShowConnectingDialog();
        });
    }

    private void ShowConnectingDialog()
    {
        Debug.Log("FbLogin ShowConnectingDialog!");
        GameObject obj = Resources.Load("Prefabs/Facebook/server_connecting") as GameObject;
        connectingDialog = GameObject.Instantiate(obj);
        connectingDialog.transform.parent = dialogParent;
        // Zero offsets make the rect's edges match its anchors, so with stretched anchors the
        // dialog fills the parent.
        connectingDialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        connectingDialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        connectingDialog.transform.localPosition = new Vector3(0, 0, 0);
        connectingDialog.transform.localScale = Vector3.one;
        logCon = connectingDialog.GetComponent<LoginConnecting>();
        // Only map coin-change logins put the connecting dialog in the parent UI's group, so
        // mParentUI must be set for that type.
        if (LoginManager.LoginType.MapCoinsChangedLogin == loginType)
        {
            logCon.ParentGroup = mParentUI.ID;
        }
        DialogUIManager.Instance.ShowDialogUI(logCon, DialogUIManager.ShowType.Append);
    }

    public virtual void FbLoginSuccess()
    {
        Debug.Log("Fblogin FbLoginSuccess");
    }

    public virtual void FbLoginFailed()
    {
        if (null != connectingDialog)
        {
            DialogUIManager.Instance.DismissUI(logCon);
        }
    }

    public virtual void OnRequestSuccess(object resp)
    {
        GaAnalyticsV4.SendGAData("FB Connect", "Connection Success", null);
        Debug.Log("loading login OnRequestSuccess " + resp);
        // The login button is hidden before the result is handled, so it no longer shows after a
        // successful sync.
        gameObject.SetActive(false);
        if (OnSuccess != null)
        {
            OnSuccess.Invoke();
        }
        // The response is expected to be a SyncUserInfoResp; an IsFirstLogin of 1 shows the coin
        // dialog, which then handles the next step through its own buttons.
        SyncUserInfoResp syncUserInfoResp = resp as SyncUserInfoResp;
        if (syncUserInfoResp.IsFirstLogin == 1)
        {
            GameObject obj = Resources.Load("Prefabs/Facebook/connect_success_get_coins") as GameObject;
            FristConnectingGetCoinsDialog = GameObject.Instantiate(obj);
            FristConnectingGetCoinsDialog.transform.parent = dialogParent;
            FristConnectingGetCoinsDialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            FristConnectingGetCoinsDialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            FristConnectingGetCoinsDialog.transform.localPosition = new Vector3(0, 0, 0);
            FristConnectingGetCoinsDialog.transform.localScale = Vector3.one;
            ConnectServerDialog firstserverDialog = FristConnectingGetCoinsDialog.GetComponent<ConnectServerDialog>();
            firstserverDialog.setSource(loginType);
            // The group parent comes from logCon, so this path relies on ShowConnectingDialog
            // having run first.
            firstserverDialog.ParentGroup = logCon.ID;
            DialogUIManager.Instance.ShowDialogUI(firstserverDialog, DialogUIManager.ShowType.Append);
        }
        else
        {
            switch (loginType)
            {
                case LoginManager.LoginType.LoadingLogin:
                    SceneLoadManager.GetInstance.LoadScene();
                    break;
                case LoginManager.LoginType.MapCoinsChangedLogin:
                    GameObject MapBackgroundParent = GameObject.Find("Canvas/ScrollView/Content");
                    if (null != MapBackgroundParent) {
                        MapBackgroundControl mapBgControl = MapBackgroundParent.GetComponent<MapBackgroundControl>();
                        mapBgControl.InitJewelBox();
                        mapBgControl.GoToPositionOnClick(true);
                        MapTopPanelControl.Instance.GetDailySpinnerButton().UpdateStatus();
                    }
                    break;
            }
            // The toast is shown only for returning users; first logins get the coin dialog
            // instead.
            AndroidMethodUtil.ShowAndroidToast(LanguageUtils.Get("Server_Connect_Successed"));
        }
        // Dismissal checks connectingDialog but passes logCon, the component taken from that same
        // object.
        if (null != connectingDialog)
        {
            DialogUIManager.Instance.DismissUI(logCon);
        }
    }

    public virtual void OnRequestError(object request, string error, string msg)
    {
        GaAnalyticsV4.SendGAData("FB Connect", "Connection Failed", null);
        ConnectFailed();
    }

    private void ConnectFailed()
    {
        GameObject obj = Resources.Load("Prefabs/Facebook/connect_server_failed") as GameObject;
        connectingFailedDialog = GameObject.Instantiate(obj);
        connectingFailedDialog.transform.parent = dialogParent;
        connectingFailedDialog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        connectingFailedDialog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        connectingFailedDialog.transform.localPosition = new Vector3(0, 0, 0);
        connectingFailedDialog.transform.localScale = Vector3.one;
        ConnectServerDialog serverErrorDialog = connectingFailedDialog.GetComponent<ConnectServerDialog>();
        serverErrorDialog.ParentGroup = logCon.ID;
        DialogUIManager.Instance.ShowDialogUI(serverErrorDialog, DialogUIManager.ShowType.Append);
        if (null != connectingDialog)
        {
            DialogUIManager.Instance.DismissUI(logCon);
        }
    }
}
