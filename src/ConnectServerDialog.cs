/*
 * Dialog for server-connect outcomes whose buttons act according to connectDialogType. The
 * menu-scene type loads the next scene, and the map-login-coins type grants 25 coins and, for a
 * map coin-change login, refreshes the map's jewel box, position and daily spinner. FBLogin sets
 * the login source with setSource before showing it. The action button, close button and back
 * action share this logic but differ on one case, and all three end by handing the dialog to
 * DialogUIManager for dismissal.
 */
using UnityEngine;
using ZalvoRo;
public class ConnectServerDialog : BaseTipUI
{
    // Use this for initialization

    void Start()
    {
        OnBackClick = BackClicked;
    }

    /// <summary>
    /// Compared against ConnectionDialogType values cast to int; a value matching no case only
    /// plays the click and dismisses.
    /// </summary>
    public int connectDialogType;

    private LoginManager.LoginType source;

    public void setSource(LoginManager.LoginType loginType)
    {
        source = loginType;
    }

    public void CloseClick()
    {
        Closed();
    }

    public void ButtonClick()
    {
        SoundControl.Instance.PlayButtonClick();
        switch (connectDialogType)
        {
            case (int)ConnectionDialogType.LoadingScreen:
                break;
            case (int)ConnectionDialogType.MenuScene:
                SceneLoadManager.GetInstance.LoadScene();
                break;
            case (int)ConnectionDialogType.MapLoginGetCoins:
                GameInfoManager.CreateInstance().AddCoins(25);
                // Unlike Closed and BackClicked, this path also loads the scene when the source is
                // a loading-screen login.
                switch (source)
                {
                    case LoginManager.LoginType.LoadingLogin:
                        SceneLoadManager.GetInstance.LoadScene();
                        break;
                    case LoginManager.LoginType.MapCoinsChangedLogin:
                        updateMapData();
                        break;
                    case LoginManager.LoginType.Menulogin:
                        break;
                }
                break;
        }
        DestroyGameObject();
    }

    void updateMapData()
    {
        // Looks up the map content by a fixed hierarchy path; in scenes without it, the refresh is
        // skipped.
        GameObject MapBackgroundParent = GameObject.Find("Canvas/ScrollView/Content");
        if (null != MapBackgroundParent)
        {
            MapBackgroundControl mapBgControl = MapBackgroundParent.GetComponent<MapBackgroundControl>();
            mapBgControl.InitJewelBox();
            mapBgControl.GoToPositionOnClick(true);
            MapTopPanelControl.Instance.GetDailySpinnerButton().UpdateStatus();
        }
    }

    private void BackClicked()
    {
        SoundControl.Instance.PlayButtonClick();
        // Back on a coin dialog grants the same 25 coins as the buttons, so leaving by back still
        // pays out.
        if ((int)ConnectionDialogType.MapLoginGetCoins == connectDialogType)
        {
            GameInfoManager.CreateInstance().AddCoins(25);
            if (LoginManager.LoginType.MapCoinsChangedLogin == source)
            {
                updateMapData();
            }
        }
        DestroyGameObject();
    }

    private void Closed()
    {
        SoundControl.Instance.PlayButtonClick();
        switch (connectDialogType)
        {
            case (int)ConnectionDialogType.LoadingScreen:
                break;
            case (int)ConnectionDialogType.MenuScene:
                SceneLoadManager.GetInstance.LoadScene();
                break;
            case (int)ConnectionDialogType.MapLoginGetCoins:
                GameInfoManager.CreateInstance().AddCoins(25);
                if (LoginManager.LoginType.MapCoinsChangedLogin == source)
                {
                    updateMapData();
                }
                break;
        }
        DestroyGameObject();
    }

    private void DestroyGameObject()
    {
        DialogUIManager.Instance.DismissUI(this);
    }
}
