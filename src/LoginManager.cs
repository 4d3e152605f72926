/*
 * Lazily created singleton that runs the Facebook login flow as a coroutine, guarded by a
 * login-in-progress flag. Login checks the network and runs the caller's pre-login step. It then
 * either starts a Facebook login through FBManager or, with a stored user id, syncs user info
 * directly. The success and failure callbacks forward to the request listener.
 */
using UnityEngine;
using System.Collections;
using ZalvoRo;
public class LoginManager : MonoBehaviour
{
    public enum LoginType
    {
        LoadingLogin,
        MapCoinsChangedLogin,
        Menulogin,
    }

    private static LoginManager mInstance;

    private bool initialized = false;

    /// <summary>
    /// Cleared here only on no network or login failure; on the success paths it stays set until
    /// something outside, such as LoginConnecting.Dismiss, clears it.
    /// </summary>
    private bool mIsLoginProgress = false;

    private LoginManager()
    {
    }

    public bool IsLoginProgress
    {
        get { return mIsLoginProgress; }
        set { mIsLoginProgress = value; }
    }

    public static LoginManager Instance
    {
        get
        {
            // Uses Unity's null check, so a destroyed instance is replaced by a new GameObject.
            if (mInstance == null)
            {
                GameObject gameObject = new GameObject("LoginManager");
                gameObject.name = "LoginManager";
                mInstance = gameObject.AddComponent<LoginManager>();
            }
            return mInstance;
        }
    }

    public delegate void DoLoginOperation();

    public void LoginClick(IRequestListener iRequestListener = null, DoLoginOperation doLogin = null)
    {
        StartCoroutine(Login(iRequestListener, doLogin));
    }

    private IEnumerator Login(IRequestListener iRequestListener = null, DoLoginOperation doLogin = null)
    {
        // A click while a login is already running ends the coroutine without doing anything or
        // calling the listener.
        if (!mIsLoginProgress)
        {
            mIsLoginProgress = true;
            Debug.Log("LoginClick mIsLoginProgress = " + mIsLoginProgress);
            if (mIsLoginProgress)
            {
                if (CommonUtil.NotReachableNetWork())
                {
                    CommonTipUI.Instance.ShowNoConnectionTip();
                    mIsLoginProgress = false;
                    yield break;
                }

                if (doLogin != null)
                {
                    doLogin();
                    yield return new WaitForSeconds(0.5f);
                }
                // An empty UUID sends the flow through Facebook authorization; any other value
                // skips straight to the server sync.
                if (UserManager.Instance.UUID == string.Empty)
                {
                    FBManager.Instance.mIRequestListener = iRequestListener;
                    FBManager.Instance.FBLogin(LoginSuccess, LoginFailed);
                }
                else
                {
                    Debug.LogWarning("Has logined FB!!!");
                    // The listener is optional here; it is notified only when one is given.
                    if (iRequestListener != null) iRequestListener.FbLoginSuccess();
                    UserManager.Instance.SyncUserInfoFromServer(iRequestListener);
                }
            }
        }
    }

    void LoginSuccess(string userId, IRequestListener iRequestListener)
    {
        GaAnalyticsV4.SendGAData("FB Connect", "FB Authority", "Success");
        iRequestListener.FbLoginSuccess();
        UserManager.Instance.SyncUserInfoFromServer(iRequestListener);
    }

    void LoginFailed(bool isCancel, string errorInfo, IRequestListener mIRequestListener)
    {
        // A user cancel gets no toast, but the listener is still told of the failure and the flag
        // is cleared.
        if (!isCancel)
        {
            AndroidMethodUtil.ShowAndroidToast(LanguageUtils.Get("Failed_ToServer"));
        }
        mIRequestListener.FbLoginFailed();
        mIsLoginProgress = false;
        Debug.Log("LoginManager LoginFailed: isCancel:" + isCancel + "  errorInfo:" + errorInfo);
        GaAnalyticsV4.SendGAData("FB Connect", "FB Authority", "Failed");
    }
}
