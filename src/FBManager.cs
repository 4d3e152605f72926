// The Facebook manager: the Facebook login wrapper over the Facebook SDK
// (Facebook.Unity). A login keeps the Facebook user id as UserManager.UUID.
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using ZalvoRo;

public class FBManager
{
    public delegate void LoginSuccessDelegate(string userId, IRequestListener listener);
    public delegate void LoginFailedDelegate(bool isCancel, string errorInfo, IRequestListener listener);

    private static FBManager mInstance;

    // Handed back to the login callbacks; LoginManager sets it before FBLogin.
    public IRequestListener mIRequestListener;

    public static FBManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new FBManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Initialises the SDK once; onInitComplete (may be null) runs when it is ready.
    /// </summary>
    public void Init(VoidDelegate onInitComplete)
    {
        if (FB.IsInitialized)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
            return;
        }
        FB.Init(() =>
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        });
    }

    /// <summary>
    /// Logs in with read permissions, initialising first if needed. A cancel or an error goes to
    /// onFailed; a login stores the user id as UUID and goes to onSuccess.
    /// </summary>
    public void FBLogin(LoginSuccessDelegate onSuccess, LoginFailedDelegate onFailed)
    {
        Init(() =>
        {
            FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, result =>
            {
                if (result.Cancelled)
                {
                    onFailed(true, string.Empty, mIRequestListener);
                }
                else if (!string.IsNullOrEmpty(result.Error) || AccessToken.CurrentAccessToken == null)
                {
                    onFailed(false, result.Error, mIRequestListener);
                }
                else
                {
                    string userId = AccessToken.CurrentAccessToken.UserId;
                    Debug.Log("FBManager login userId = " + userId);
                    UserManager.Instance.UUID = userId;
                    onSuccess(userId, mIRequestListener);
                }
            });
        });
    }

    /// <summary>
    /// Logs out of Facebook; the game then counts as not logged in (empty UUID).
    /// </summary>
    public void LogOut()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        UserManager.Instance.UUID = string.Empty;
    }
}
