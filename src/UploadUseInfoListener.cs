/*
 * Wraps another listener for upload responses: on success it clears UserManager's pending change
 * data and then forwards the response, while errors are logged and forwarded unchanged.
 */
using Net;
using UnityEngine;

public class UploadUseInfoListener : IRequestListener
{
    IRequestListener listener;

    public UploadUseInfoListener(IRequestListener listener)
    {
        this.listener = listener;
    }

    /// <summary>
    /// Does nothing, because this listener ignores login events.
    /// </summary>
    public void FbLoginSuccess()
    {
        
    }

    public void FbLoginFailed()
    {
        
    }

    public void OnRequestSuccess(object resp)
    {
        Debug.Log("OnRequestSuccess " + resp);
        // A response of another type becomes null here, yet the change data is still cleared and
        // null is forwarded.
        UploadUserInfoResp uploadUserInfoResp = resp as UploadUserInfoResp;
        //保存数据 resp 后就删除本地缓存
        UserManager.Instance.ClearChangeData();
        if (listener != null)
        {
            listener.OnRequestSuccess(uploadUserInfoResp);
        }
        else
        {
            Debug.LogWarning("OnRequestSuccess ,but listener is null ");
        }
    }

    public void OnRequestError(object request, string error, string msg)
    {
        Debug.LogError("OnRequestError object = " + request.ToString() +", errorCode = " + error + " message = " + msg);
        if (listener != null)
        {
            listener.OnRequestError(request, error, msg);
        }
        else
        {
            Debug.LogWarning("OnRequestError ,but listener is null ");
        }
    }
}
