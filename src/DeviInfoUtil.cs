/*
 * Collects device and app details for the rest of the program through one shared, lazily created
 * instance. The primary key, MAC, OS version, model, build id and Android id properties each read
 * a value saved under a "devi_" key through ZalvoRo.ArchiveManager. Only when that saved value is
 * null or empty do they fetch it from AndroidMethodUtil or Unity and save it, so later reads
 * return the stored value. Language, country code and game version are fetched on every read. Imsi
 * and imei return an empty string, and platform and channerId return fixed strings.
 */
using UnityEngine;

public class DeviInfoUtil
{
    private static DeviInfoUtil _instance;

    public DeviInfoUtil()
    {
    }
    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards; the
    /// constructor is public, so code may still create other instances.
    /// </summary>
    public static DeviInfoUtil GetInstance()
    {
        if(_instance == null)
        {
            _instance = new DeviInfoUtil();
        }
        return _instance;
    }
    public string primaryKey
    {
        get
        {
            string pk = ZalvoRo.ArchiveManager.GetString("devi_primarykey");
            // On the first read this saves Unity's deviceUniqueIdentifier, and later reads return
            // the saved copy even if the device identifier changes.
            if(string.IsNullOrEmpty(pk))
            {
                pk = SystemInfo.deviceUniqueIdentifier;
                ZalvoRo.ArchiveManager.SetString("devi_primarykey", pk);
            }
            return pk;
        }
    }
    public string language
    {
        get
        {
			return AndroidMethodUtil.GetAndroidLanguageCode();
        }
    }
    public string countryCode
    {
        get
        {
			return AndroidMethodUtil.GetSimCoutryCode();
        }
    }
    public string imsi
    {
        get
        {
            return string.Empty;
        }
    }
    public string imei
    {
        get
        {
            return string.Empty;
        }
    }
    public string mac
    {
        get
        {
            string mc = ZalvoRo.ArchiveManager.GetString("devi_mac");
            // An empty fetched value is still saved, so the next read finds it empty and fetches
            // again.
            if (string.IsNullOrEmpty(mc))
            {
                mc = AndroidMethodUtil.GetDeviMac();
                ZalvoRo.ArchiveManager.SetString("devi_mac", mc);
            }
            return mc;
        }
    }
    public string osVersion
    {
        get
        {
            string osv = ZalvoRo.ArchiveManager.GetString("devi_osversion");
            if (string.IsNullOrEmpty(osv))
            {
                osv = AndroidMethodUtil.GetDeviOsVersion();
                ZalvoRo.ArchiveManager.SetString("devi_osversion", osv);
            }
            return osv;
        }
    }
    public string gameVersion
    {
        get
        {
			return AndroidMethodUtil.GetSelfVersionName();
        }
    }
    public string platform
    {
        get
        {
            return "Android";
        }
    }
    public string model
    {
        get
        {
            string modle = ZalvoRo.ArchiveManager.GetString("devi_model");
            if (string.IsNullOrEmpty(modle))
            {
                modle = AndroidMethodUtil.GetDeviModel();
                ZalvoRo.ArchiveManager.SetString("devi_model", modle);
            }
            return modle;
        }
    }
    public string buildId
    {
        get
        {
            string d = ZalvoRo.ArchiveManager.GetString("devi_buildid");
            if (string.IsNullOrEmpty(d))
            {
                d = AndroidMethodUtil.GetDeviBuildId();
                ZalvoRo.ArchiveManager.SetString("devi_buildid", d);
            }
            return d;
        }
    }
    public string androidId
    {
        get
        {
            string androidId = ZalvoRo.ArchiveManager.GetString("devi_androidid");
            if (string.IsNullOrEmpty(androidId))
            {
                androidId = AndroidMethodUtil.GetDeviAndroidId();
                // The JNI lookup below runs only when AndroidMethodUtil gives null or empty, and
                // its result is saved even if it is also empty.
                if (string.IsNullOrEmpty(androidId)) {
                    androidId = GetAndroidID();
                }
                ZalvoRo.ArchiveManager.SetString("devi_androidid", androidId);
            }
            return androidId;
        }
    }
    public string channerId
    {
        get
        {
            string id = "001";
            return id; 
        }
    }

    //添加获得AndroidID的C#方法
    private string GetAndroidID()
    {
        // Gets the current activity's ContentResolver, which Settings.Secure.getString needs in
        // order to read the "android_id" setting.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject ar = jo.Call<AndroidJavaObject>("getContentResolver");

        AndroidJavaClass ajc = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = ajc.CallStatic<string>("getString", ar, "android_id");
        Debug.Log("GetAndroidID c# = " + android_id);
        return android_id;
    }
}
