/// <summary>
/// Sends AppsFlyer analytics events, prints the SDK's attribution callbacks, and holds the
/// event-name strings used for those events. Awake publishes the component through the static
/// Instance and keeps its GameObject across scene loads. Callers then use TrackEvent or
/// TrackEventDictionary, which pass names and values straight to the AppsFlyer SDK. The conversion
/// and app-open methods only print what they receive.
/// </summary>
public class AppsFlyerControl : UnityEngine.MonoBehaviour
{
	public const string Fruit_Shop_Show = "Fruit Shop Show";

	/// <summary>
	/// The caller fills {0} with string.Format; for example, formatting this one with "P1" yields
	/// "P1_Shop Click". Names without {0} are sent unchanged.
	/// </summary>
	public const string ProductID_Shop_Click = "{0}_Shop Click";

	public const string ProductID_Shop_Purchased = "{0}_Shop Purchased";

	public const string Map_Fruit_Shop_Show = "Map Fruit Shop Show";

	public const string ProductID_MapShop_Click = "{0}_MapShop Click";

	public const string ProductID_MapShop_Purchased = "{0}_MapShop Purchased";

	public const string ProductID_Sale_Show = "{0}_Sale Show";

	public const string ProductID_Sale_Click = "{0}_Sale Click";

	public const string ProductID_Sale_Purchased = "{0}_Sale Purchased";

	public const string ProductID_ADD5MOVES_Show = "{0}_Add5moves Show";

	public const string ProductID_ADD5MOVES_Click = "{0}_Add5moves Click";

	public const string ProductID_ADD5MOVES_Purchased = "{0}_Add5moves Purchased";

	public const string LV1 = "LV{0}";

	public const string VIDEO_UNITY_AD_SHOW = "Video Unity Ad Show";

	public const string QUITGAME_SHOWBANNERAD_INGAME = "QuitGame_banner_InGame Admob Ad Show";

	public const string QUITGAME_SHOWBANNERAD_INMAP = "QuitGame_banner_InMap Admob Ad Show";

	public const string QUITGAME_CLICKBANNERAD_INGAME = "QuitGame_banner_ InGame Admob Ad  Click";

	public const string QUITGAME_CLICKBANNERAD_INMAP = "QuitGame_banner_InMap Admob Ad  Click";

	public static AppsFlyerControl Instance;

	private bool initialized;

	/// <summary>
	/// The initialized flag belongs to each component, so a newly created component starts with it
	/// false; every new AppsFlyerControl therefore takes over Instance in its Awake.
	/// </summary>
	private void Awake()
	{
		if (!initialized)
		{
			Instance = this;
			UnityEngine.Object.DontDestroyOnLoad(Instance);
			initialized = true;
		}
	}

	/// <summary>
	/// Sends af_purchase with fixed revenue, content and currency values, whatever was actually
	/// bought.
	/// </summary>
	public void PurchaseEvent()
	{
		System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
		dictionary.Add("af_revenue", "200");
		dictionary.Add("af_content_type", "category_a");
		dictionary.Add("af_content_id", "1234567");
		dictionary.Add("af_currency", "USD");
		AppsFlyer.trackRichEvent("af_purchase", dictionary);
	}

	public void TrackEventDictionary(string eventName, System.Collections.Generic.Dictionary<string, string> eventValues)
	{
		AppsFlyer.trackRichEvent(eventName, eventValues);
	}

	/// <summary>
	/// An omitted value is sent as the empty string.
	/// </summary>
	public void TrackEvent(string eventName, string eventValue = "")
	{
		AppsFlyer.trackEvent(eventName, eventValue);
	}

	/// <summary>
	/// Only clears the flag; Instance and the persistent GameObject stay as they are.
	/// </summary>
	public void Dispose()
	{
		initialized = false;
	}

	public void didReceiveConversionData(string conversionData)
	{
		UnityEngine.MonoBehaviour.print("AppsFlyerTrackerCallbacks:: got conversion data = " + conversionData);
		// This is a case-sensitive substring test. Any payload containing "Non" takes the first
		// branch, and every other payload, including an empty string, takes the second. A null
		// payload throws here.
		if (conversionData.Contains("Non"))
		{
			UnityEngine.Debug.Log("didReceiveConversionData Non!");
		}
		else
		{
			UnityEngine.Debug.Log("didReceiveConversionData Install!");
		}
	}

	public void didReceiveConversionDataWithError(string error)
	{
		UnityEngine.MonoBehaviour.print("AppsFlyerTrackerCallbacks:: got conversion data error = " + error);
	}

	public void onAppOpenAttribution(string validateResult)
	{
		UnityEngine.MonoBehaviour.print("AppsFlyerTrackerCallbacks:: got onAppOpenAttribution  = " + validateResult);
	}

	public void onAppOpenAttributionFailure(string error)
	{
		UnityEngine.MonoBehaviour.print("AppsFlyerTrackerCallbacks:: got onAppOpenAttributionFailure error = " + error);
	}
}
