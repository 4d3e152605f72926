/*
 * Persistent MonoBehaviour that runs network calls as coroutines using Unity's WWW class.
 * RequestNetData serializes a request to JSON and posts it unless no userId exists yet, in which
 * case UserManager takes the request and obtains an id first. Responses are deserialized into the
 * caller-given type and routed to the listener's success or error method by resultCode. Uploads
 * and image downloads follow the same pattern, and every coroutine runs on the object returned by
 * GetInstance, so one must exist in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using System;
using ZalvoRo;

public class NetRequestManager : MonoBehaviour
{

    /// <summary>
    /// Seconds RequestData waits at zero progress before it reports a timeout.
    /// </summary>
    public const float DefaultTimeout = 30f;
    public static string APP_ID = "10003";
    public static string APP_VERSION = "1.0.1";
    public static string UNITY_TEST_DEVICEID = "test1007"; 


    static NetRequestManager _instance;

    bool initialized = false;


    /// <summary>
    /// Registers this component as the shared instance and keeps it alive across scene loads.
    /// </summary>
    void Awake()
    {
        if (!initialized)
        {
            _instance = this;
            DontDestroyOnLoad(_instance);
            initialized = true;
        }
    }

    /// <summary>
    /// Falls back to a scene search when Awake has not run or Discard cleared the reference; the
    /// object it finds is not stored.
    /// </summary>
    public static NetRequestManager GetInstance()
    {
        return _instance ?? GameObject.FindObjectOfType<NetRequestManager>();
    }

    /// <summary>
    /// 释放实例
    /// </summary>
    public static void Discard()
    {
        _instance = null;
    }

    public void RequestNetData(BaseReq request, Type typeOfT, IBaseRequestListener callback)
    {
        //userId为空时 获取userId
        if (UserManager.Instance.UserId == string.Empty)
        {         
            // With no userId, the request goes to UserManager, and syncUserDataListener later
            // resends waiting requests through this method; only string.Empty is tested here, so a
            // null id takes the send path.
            UserManager.Instance.RequestUserIdAndData(request, typeOfT, callback);
        }
        else
        {
            string bodyReq = JsonMapper.ToJson(request);
            byte[] bytes = Encoding.UTF8.GetBytes(bodyReq);

            // getHeader returns null, so RequestData builds the WWW without custom headers.
            Dictionary<string, string> headers = getHeader();
            Debug.Log("request:" + request.getAction() + " body = " + bodyReq);

            GetInstance().StartCoroutine(RequestData(request, bytes, headers, typeOfT, callback));
        }
    }


    public static void UploadNetData(BaseUploadReq request, Type typeOfT, IRequestListener callback)
    {
        Dictionary<string, string> headers = getHeader();
        GetInstance().StartCoroutine(UploadData(request, headers, typeOfT, callback));
    }

    static IEnumerator UploadData(BaseUploadReq request, Dictionary<string, string> headers, Type typeOfT, IRequestListener callback)
    {
        string url = request.getRealUrl();
        byte[] bytes = request.getUploadData();

        Debug.Log("url = " + url);
        Debug.Log("bytes = " + bytes);
        if (headers == null)
        {
            headers = new Dictionary<string, string>();
        }
        // getHeader gives null, so a new dictionary is created and the body is always sent as
        // JPEG.
        headers.Add("Content-Type", "image/jpeg");
        WWW www = new WWW(url, bytes, headers);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string json = Encoding.UTF8.GetString(www.bytes);

            Debug.Log(typeOfT + " Data = " + json);
            HandleRespon(request, json, typeOfT, callback);
        }
        else if (callback != null)
        {
            callback.OnRequestError(request, "-1", www.error);
        }
    }

    static IEnumerator UploadFormData(BaseUploadReq request, Type typeOfT, IRequestListener callback)
    {
        string url = request.getRealUrl();
        byte[] bytes = request.getUploadData();

        Debug.Log("url = " + url);
        Debug.Log("bytes = " + bytes);
        WWWForm form = new WWWForm();
        Dictionary<string, string> paramMap = request.getParams();
        if (paramMap != null)
        {
            foreach (KeyValuePair<string, string> kvp in paramMap)
            {
                form.AddField(kvp.Key, kvp.Value);
            }
        }
        if(bytes != null)
        {
            form.AddField("fileName", "file");
            form.AddBinaryData("file", bytes);
        }
        WWW www = new WWW(url, form);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string json = Encoding.UTF8.GetString(www.bytes);

            Debug.Log(typeOfT + " Data = " + json);
            HandleRespon(request, json, typeOfT, callback);
        }
        else if (callback != null)
        {
            callback.OnRequestError(request, "-1", www.error);
        }
    }

    /// <summary>
    /// The callback argument is not used; the response always goes to a new syncUserDataListener,
    /// which stores the returned user data and replays waiting requests.
    /// </summary>
    public void StartRequestData(BaseReq req, byte[] bytes, Dictionary<string, string> headers, Type typeOfT, IBaseRequestListener callback)
    {
        GetInstance().StartCoroutine(RequestData(req, bytes, headers, typeOfT, new syncUserDataListener()));
    }

    IEnumerator RequestData(BaseReq request, byte[] bytes, Dictionary<string, string> headers, Type typeOfT, IBaseRequestListener callback)
    {
        string url = request.getRealUrl();
        Debug.Log("url = " + url);
        WWW www;
        if (headers == null)
        {
            www = new WWW(url, bytes);
        }
        else
        {
            www = new WWW(url, bytes, headers);
        }

        yield return new WaitForEndOfFrame();
        float curTime = 0f;
        bool timeOut = false;
        while (www != null && !www.isDone)
        {
            // A timeout fires only after 30 seconds with progress still at zero, so a transfer
            // that has started is never cut off; at 31 seconds with progress 0.1 the loop keeps
            // waiting.
            if (curTime > DefaultTimeout && www.progress <= 0f)
            {
                timeOut = true;
                Debug.LogWarning("NetRequest Timeout!!!!");

                if (callback != null)
                {
                    callback.OnRequestError(request, "-1", "请求超时！！！");
                }
                break;
            }
            yield return new WaitForEndOfFrame();
            curTime += Time.deltaTime;
        }
        if (!timeOut)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                string json = Encoding.UTF8.GetString(www.bytes); 
                // The body is first read as BaseResp to check resultCode, then HandleRespon parses
                // it again into typeOfT and checks the code once more.
                BaseResp tem = JsonMapper.ToObject<BaseResp>(www.text);
                Debug.Log(typeOfT + " Data = " + json);
                if (tem.resultCode == "200")
                {
                    HandleRespon(request, json, typeOfT, callback);
                }
                else if (callback != null)
                {
                    callback.OnRequestError(request, tem.resultCode, tem.resultDesc);
                }
            }
            else if (callback != null)
            {
                callback.OnRequestError(request, "-1", www.error);
            }
        }
    }


    //UNITY 下载网络图片并设置
    public static void ImageLoad(string url, GameObject gameObj, IBaseRequestListener callback)
    {
        GetInstance().StartCoroutine(ImageLoadEnumerator(url, gameObj, callback));
    }

    static IEnumerator ImageLoadEnumerator(string url, GameObject obj, IBaseRequestListener callback)
    {
        Debug.Log("ImageLoad url =" + url);
        WWW www = new WWW(url);
        yield return www;
        // The 1x1 texture is a placeholder that LoadImageIntoTexture resizes to the downloaded
        // image.
        Texture2D texture = new Texture2D(1, 1);
        www.LoadImageIntoTexture(texture);
        if (www.error == null && texture != null)
        {
            if (obj != null)
            {
                Sprite mSprite;
                // The sprite covers the whole texture with a centred pivot, and the target object
                // needs an Image component.
                mSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one / 2);
                obj.GetComponent<UnityEngine.UI.Image>().sprite = mSprite;
            }
            if (callback != null)
            {
                callback.OnRequestSuccess(texture);
            }
        }
        else if (callback != null)
        {
            // On failure the listener receives the URL as its request argument.
            callback.OnRequestError(url, "-1", www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Deserializes into typeOfT; if that type is not a BaseResp, only an error is logged and the
    /// callback is never called.
    /// </summary>
    static void HandleRespon(BaseReq request, string responData, Type typeOfT, IBaseRequestListener callback)
    {
        object resp = JsonMapper.ToObject(responData, typeOfT);
        BaseResp baseResp = resp as BaseResp;
        if (baseResp != null)
        {
            if (baseResp.resultCode == "200")
            {
                if (callback != null)
                {
                    callback.OnRequestSuccess(resp);
                }
            }
            else if (callback != null)
            {
                callback.OnRequestError(request, baseResp.resultCode, baseResp.resultDesc);
            }
        }
        else
        {
            Debug.LogError("resp is not the type of " + typeOfT);
        }
    }


    /// <summary>
    /// Always null, so the only header any call sends is the Content-Type that UploadData adds
    /// itself.
    /// </summary>
    static Dictionary<string, string> getHeader()
    {
        return null;
    }
}
