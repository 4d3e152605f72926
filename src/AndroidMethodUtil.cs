/*
 * Wraps static calls into one Java helper class so game code can show toasts, open a feedback
 * page, read device and app details and record notification times on Android. Every call goes
 * through GetInstance, which caches the AndroidJavaClass in a shared static field. Most methods
 * return early with an empty string, "0", false or nothing when not running on Android.
 * GetGoogleAccount, GetSimCoutryCode and the two Locale readers do not check the platform that
 * way. ShowVideoCannotSeeToast chooses a ToastType, ShowToast maps it to a localized message, and
 * ShowAndroidToast sends that message to Java.
 */
using UnityEngine;
using I2.Loc;
using ZalvoRo;

public class AndroidMethodUtil
{
	/// <summary>
	/// Public and shared by every method; GetInstance sets it lazily, and any code that assigns it
	/// changes the class that all later calls use.
	/// </summary>
	public static AndroidJavaClass _instance;
	/// <summary>
	/// Fully qualified name of the Java class whose static methods are called throughout; it must
	/// match a class present in the Android build.
	/// </summary>
	private static string javaClassName = "com.qualabex.FruitCommonAndroidUtils";

    /// <summary>
    /// Toast类型
    /// </summary>
    public enum ToastType{
        /// <summary>
        /// These values are used only inside ShowToast's switch and are never passed to Java
        /// themselves.
        /// </summary>
        Toast_NoNetWork = 0,
        Toast_OutOfLimit,
        Toast_Later,
        Toast_CoinNotEnough,
    }

    /// <summary>
    /// Creates the AndroidJavaClass on the first call and returns the cached one afterward, so the
    /// Java class lookup happens once per run.
    /// </summary>
    public static AndroidJavaClass GetInstance()
	{
		if (_instance == null)
		{
			_instance = new AndroidJavaClass(javaClassName);
		}
		return _instance;
	}

	public static void FeedBackEmail(string emailAddress, string versionName)
	{
		// The feedback text is picked by index: the term's Languages array is assumed to follow
		// the same order as GetAllLanguages. If no language has been saved, the current language
		// is used. If the saved language is empty or unknown, lanNum ends equal to the language
		// count and the lookup below can go out of range.
		string [] strarray = I2.Loc.LocalizationManager.GetTermData("Describe Problem").Languages;
		int lanNum=0;
		// A saved language takes precedence; CurrentLanguage is used only when the key has never
		// been saved.
		string curLan = PlayerPrefs.GetString("CURRENT_LANGUAGE", I2.Loc.LocalizationManager.CurrentLanguage);
		foreach (string lan in I2.Loc.LocalizationManager.GetAllLanguages ()) {
			if(lan.Equals(curLan))
				break;
			lanNum++;
		}
		// The term and language lookup above runs on every platform; only the Java call is skipped
		// outside Android.
		if (Application.platform != RuntimePlatform.Android)
			return;

		GetInstance().CallStatic("openFeedbackPage", emailAddress, versionName, strarray[lanNum]);
	}

	/// <summary>
	/// The type value is passed to Java unchanged; it defaults to 0, while ShowToast always passes
	/// 1.
	/// </summary>
	public static void ShowAndroidToast(string message, int type = 0)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;

		GetInstance().CallStatic("ShowToast", message, type);
	}

    public static void ShowToast(ToastType type)
    {
		if (Application.platform != RuntimePlatform.Android)
			return;

        // Each listed case sends its localized text with toast type 1; any other value shows
        // nothing.
        switch (type)
        {
            case ToastType.Toast_NoNetWork:
                ShowAndroidToast(ScriptLocalization.Get("Conncetion lost"),1);
                break;
            case ToastType.Toast_OutOfLimit:
                ShowAndroidToast(ScriptLocalization.Get("You have watched too many videos for today"),1);
                break;
            case ToastType.Toast_Later:
                ShowAndroidToast(ScriptLocalization.Get("No video available now please come back later"),1);
                break;
            case ToastType.Toast_CoinNotEnough:
                ShowAndroidToast(ScriptLocalization.Get("Not enough coins"),1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The checks run in order, so a lost connection is reported even when the video limit is also
    /// reached; the later message appears only when the network is reachable and
    /// willPlayRewardVideo returns true.
    /// </summary>
    public static void ShowVideoCannotSeeToast()
    {
		if (Application.platform != RuntimePlatform.Android)
			return;

        if (CommonUtil.NotReachableNetWork())
        {
            ShowToast(ToastType.Toast_NoNetWork);
        }
        else if (!GameInfoManager.CreateInstance().willPlayRewardVideo())
        {
            ShowToast(ToastType.Toast_OutOfLimit);
        }
        else
        {
            ShowToast(ToastType.Toast_Later);
        }
    }

	public static string ShowEmoji(int codePoint, int number)
	{
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;

		// The codePoint and number arguments go straight to Java's GetEmoji; off Android the
		// result is an empty string.
		return GetInstance().CallStatic<string>("GetEmoji", codePoint, number);
	}

	public static string GetDefaultNearLevel(int level)
	{
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;

		return GetInstance().CallStatic<string>("DefaultLevelNearStr", level);
	}

	public static string GetDefaultSpinStr()
	{
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;
		
		return GetInstance().CallStatic<string>("DefaultSpinStr");
	}

	/// <summary>
	/// Returns "0" off Android, unlike the empty string from most getters here; on Android the time
	/// comes back from Java as a string.
	/// </summary>
	public static string GetLastNotificatinShowTime(int id)
	{
		if (Application.platform != RuntimePlatform.Android)
			return "0";
		
		return GetInstance().CallStatic<string>("LastShowNotificationTime", id);
	}

	public static string GetLastNotificatinClickTime(int id)
	{
		if (Application.platform != RuntimePlatform.Android)
			return "0";

		return GetInstance().CallStatic<string>("LastShowNotificationClickedTime", id);
	}

	public static void SetLastNotificationShowTime(int id)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;

		// The second argument is always 0L; id is the only value that varies between calls.
		GetInstance().CallStatic("SetLastShowNotifcationTime", id, 0L );
	}

	public static void SetLastShowNotificationClickedTime(int id)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;

		GetInstance().CallStatic("SetLastNotificationClickTime", id, 0L );
	}

	public static void SetTime(int id, int type)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;

		// Forwards id and type unchanged to the Java StartServiceForSetTime method.
		GetInstance().CallStatic("StartServiceForSetTime", id, type);
	}

	public static bool IsPkgInstalled(string pkgName)
	{
		if (Application.platform != RuntimePlatform.Android)
			return false;
		
		return GetInstance().CallStatic<bool>("isPkgInstallOnDevice",pkgName);
	}

	public static string GetDeviModel()
	{
		if (Application.platform != RuntimePlatform.Android)
			return "";

		return GetInstance().CallStatic<string>( "GetModel" );
	}

	public static string GetDeviBuildId()
	{
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;

		return GetInstance().CallStatic<string>( "GetBuildid" );
	}

	public static string GetDeviAndroidId()
	{
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;

		return GetInstance().CallStatic<string>( "GetAndroidId" );
	}
	
	public static string GetDeviOsVersion()
	{
		if ( Application.platform != RuntimePlatform.Android )
			return string.Empty;
		
		return GetInstance().CallStatic<string>( "GetOsVerison" );
	}

	public static string GetSelfVersionName()
	{
		if(Application.platform != RuntimePlatform.Android)
			return string.Empty;

		return GetInstance().CallStatic<string>("GetSelfAppVersionName");
	}

	public static string GetSelfVersionCode()
	{
		if(Application.platform != RuntimePlatform.Android)
			return string.Empty;
		
		return GetInstance().CallStatic<string>("GetSelfAppVersionCode");
	}

	/// <summary>
	/// Only the editor gets a fixed name; every other platform, Android or not, goes to the Java
	/// call.
	/// </summary>
	public static string GetGoogleAccount()
	{
		if (Application.isEditor) {
			return "EditorTest";
		} else {
			return GetInstance ().CallStatic<string> ("getGoogleAccount");
		}
	}

	public static string GetDeviMac()
	{
		if (Application.platform != RuntimePlatform.Android)
			return string.Empty;
		
		return GetInstance().CallStatic<string>("GetMac");
	}

	/// <summary>
	/// There is no platform check here, so this calls Java on any platform.
	/// </summary>
	public static string GetSimCoutryCode()
	{
        string countrycode = null;
		countrycode = GetInstance().CallStatic<string>( "getSimCountryCode" );
        // With debugging on, a non-empty saved simcard_countrycode replaces the Java result; for
        // example, a saved "BR" is returned even if Java gave "US". A null result with no override
        // becomes "en", but an empty string from Java is returned as is.
        if (ApplicationConfig.debugEnabled && !string.IsNullOrEmpty(PlayerPrefs.GetString("simcard_countrycode")))
        {
            countrycode = PlayerPrefs.GetString("simcard_countrycode");
        }
        return (countrycode == null ? "en" : countrycode);
	}
	
	public static string GetAndroidCoutryCode()
	{
        string country_code = string.Empty;

        // A new AndroidJavaClass for java.util.Locale is created on every call rather than cached
        // like GetInstance; the country comes from the default Locale's getCountry.
        AndroidJavaClass jcLocale = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject objLocale = jcLocale.CallStatic<AndroidJavaObject>("getDefault");
        country_code =   objLocale.Call<string>("getCountry");

        return country_code;
	}

    public static string GetAndroidLanguageCode()
    {
        string country_code = string.Empty;
        // This uses the same default Locale lookup as GetAndroidCoutryCode but reads getLanguage
        // instead of getCountry.
        AndroidJavaClass jcLocale = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject objLocale = jcLocale.CallStatic<AndroidJavaObject>("getDefault");
        country_code = objLocale.Call<string>("getLanguage");

        return country_code;
    }
}
