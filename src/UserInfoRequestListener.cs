/*
 * Handles the user-info response: it stores the server's user id and game data, forwards to the
 * wrapped listener, and clears LoginManager's login-in-progress flag on either outcome.
 */
using Net;
using UnityEngine;

public class UserInfoRequestListener : IRequestListener
{
    IRequestListener listener;

    public UserInfoRequestListener(IRequestListener listener)
    {
        this.listener = listener;
    }

    public void FbLoginSuccess()
    {
        
    }

    public void FbLoginFailed()
    {
       
    }

    public void OnRequestSuccess(object resp)
    {
        Debug.Log("OnRequestSuccess " + resp);
        SaveUserInfo(resp as SyncUserInfoResp);
        if (listener != null)
        {
            listener.OnRequestSuccess(resp);
        }
        else
        {
            Debug.LogWarning("OnRequestSuccess ,but listener is null ");
        }
        LoginManager.Instance.IsLoginProgress = false;
    }

    public void OnRequestError(object request, string error, string msg)
    {
        // The UUID is cleared before forwarding, so the wrapped listener already sees it empty.
        UserManager.Instance.UUID = string.Empty;
        Debug.LogError("OnRequestError object = " + request.ToString() +", errorCode = " + error + " message = " + msg);

        if (listener != null)
        {
            listener.OnRequestError(request, error, msg);
        }
        else
        {
            Debug.LogWarning("OnRequestError ,but listener is null ");
        }
        LoginManager.Instance.IsLoginProgress = false;
    }
    
    private void SaveUserInfo(SyncUserInfoResp userInfo)
    {
        // Pending changes are cleared even when the response is null.
        UserManager.Instance.ClearChangeData();
        if (userInfo != null)
        {
            // The UUID is read first and written back after the user id, so it survives the
            // ClearUserInfo call made when isChange is 1.
            string UUID = UserManager.Instance.UUID;
            //切换账号导致的服务器数据丢失
            if (userInfo.isChange == 1)
            {
                UserManager.Instance.ClearUserInfo();
            }

            string serverUserId = userInfo.UserId;
            UserManager.Instance.UserId = serverUserId;
            UserManager.Instance.UUID = UUID;
            int isFirstLogin = userInfo.IsFirstLogin;
            Net.GameInfo mGameInfo = userInfo.GameInfoValue;

            // Both flags go to PlayerPrefs, and the sync flag is set to 1 even on a first login.
            PlayerPrefs.SetInt(NetConstants.PREF_KEY_USER_FRIST_LOGIN, isFirstLogin);
            //标记本地数据保存的数据需要被覆盖或者合并
            PlayerPrefs.SetInt(NetConstants.PREF_KEY_USER_SYNC_FROM_SERVER, 1);
            // Server progress is loaded only when IsFirstLogin is 0; with any other value no game
            // data is applied here.
            if (isFirstLogin == 0)
            {
                UserManager.Instance.LoadUserInfo(mGameInfo);
            }
        }
        else
        {
            Debug.LogWarning("server return userinfo is null!");
        }
    }
}
