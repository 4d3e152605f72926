/// <summary>
/// Sends Google Analytics events and timings through a lazily created tracker, and supplies the
/// category, action and label strings those events use. GetInstance builds a GameObject carrying
/// this component and registers it with ZalvoRo.DontDesotyObjs. Adding the component runs Awake at
/// once, which instantiates the Prefabs/GAv4 prefab and keeps its GoogleAnalyticsV4. The static
/// send methods fetch that tracker through GetInstance on every call, so the first send sets
/// everything up; each send also writes the event to the Unity console.
/// </summary>
public class GaAnalyticsV4 : UnityEngine.MonoBehaviour
{
	public const string CATEGORY_FB_CONNECT = "FB Connect";

	public const string ACTION_FB_LOGIN_CLICK = "FB Login Click";

	public const string ACTION_FB_LOGIN_SHOW = "FB Login Show";

	public const string ACTION_FB_AUTHORITY = "FB Authority";

	public const string ACTION_FB_CONNECTION_SUCCESS = "Connection Success";

	public const string ACTION_FB_CONNECTION_FAILED = "Connection Failed";

	public const string ACTION_FB_LEVEL_SHARE_SHOW = "FB Level Share Show";

	public const string ACTION_FB_LEVEL_SHARE_CLICK = "FB Level Share Click";

	public const string LABEL_FB_CONNECT_SHOW = "FB Connect Show";

	public const string LABEL_FB_SYNC_COINS_SHOW = "Sync Coins Show";

	public const string LABEL_FB_SETTING = "FB Setting";

	public const string LABEL_FB_AUTHORITY_SUCCESS = "Success";

	public const string LABEL_FB_AUTHORITY_FAILED = "Failed";

	public const string ACTIVE_USER = "Active User";

	public const string GAME_SCORE = "Game Score";

	public const string LEVEL_MOVES = "Level Moves";

	public const string ACTIVE_TIME = "Active Time";

	public const string PLAY_GAMES = "Play Games";

	/// <summary>
	/// Template for string.Format: formatting it with 3 gives "Day 3", and LEVEL below with 12
	/// gives "LV12".
	/// </summary>
	public const string PER_DAY = "Day {0}";

	public const string LEVEL = "LV{0}";

	/// <summary>
	/// ACTIVE_USER_CATEGORY, ACTIVE_USER_TIME, ACTIVE_USER_LEVEL and ACTIVE_USER_DAY hold the same
	/// text as ACTIVE_USER, ACTIVE_TIME, PLAY_GAMES and PER_DAY. An event sent with either name of
	/// a pair is therefore identical.
	/// </summary>
	public const string ACTIVE_USER_CATEGORY = "Active User";

	public const string ACTIVE_USER_TIME = "Active Time";

	public const string ACTIVE_USER_LEVEL = "Play Games";

	public const string ACTIVE_USER_DAY = "Day {0}";

	/// <summary>
	/// Unlike the const fields above, these static strings are not compile-time constants. They can
	/// be reassigned at run time, and they cannot be used as switch case labels.
	/// </summary>
	public static string CATEGORY_LEVEL_COMPLETED = "Level Completed";

	public static string CATEGORY_LEVEL_FAILED = "Level Failed";

	public static string CATEGORY_OUT_OF_MOVES = "Out of moves";

	public static string CATEGORY_FREEPALY = "Free Play";

	public static string CATEGORY_AD_IMPRESSIONS = "Ad Impressions";

	public static string CATEGORY_AD_CLICKS = "Ad Clicks";

	public static string CATEGORY_GIFTBOX1_SHOW = "1st gift Show";

	public static string CATEGORY_GIFTBOX2_SHOW = "2nd gift Show";

	public static string CATEGORY_GIFTBOX1_OPEN = "1st gift Open";

	public static string CATEGORY_GIFTBOX2_OPEN = "2nd gift Open";

	public static string CATEGORY_SWEETHUG_AD_SHOW = "SweetHug Interstitial_ad Show";

	public static string CATEGORY_SWEETHUG_AD_CLICK = "SweetHug Interstitial_ad Click";

	public static string CATEGORY_REMOVEADUISHOW = "ShowPurchaseRemoveAdPage";

	public static string CATEGORY_REMOVEADCLICKBUY = "ClickBuyRemoveAd";

	public static string CATEGORY_REMOVEADBUYSUCCESSED = "RemoveAdPurchased";

	public static string CATEGORY_FBAD_IMPRESSIONS = "FB Ad Impressions";

	public static string CATEGORY_FBAD_CLICKS = "FB Ad Clicks";

	public static string ACTION_PLAY = "Play";

	public static string ACTION_REPLAY = "Replay";

	public static string ACTION_OUTOFMOVES_SHOW = "Outofmoves Show";

	public static string ACTION_OUTOFMOVES_PLAY_CLICK = "Outofmoves Play Click";

	public static string ACTION_OUTOFMOVES_SHOP_SHOW = "Outofmoves Shop Show";

	public static string ACTION_OUTOFMOVES_PURCHASED = "Outofmoves purchased";

	public static string ACTION_OUTOFMOVES_SEEVIDEO = "Outofmoves VideoAd Click";

	/// <summary>
	/// These prefixes end in a space, so appending an action name keeps a gap between the words:
	/// "Winstreak " + ACTION_OUTOFMOVES_SHOW gives "Winstreak Outofmoves Show".
	/// </summary>
	public static string ACTION_WINSTREAK_OUTOFMOVES = "Winstreak ";

	public static string ACTION_LEVELRUSH_OUTOFMOVES = "LevelRush ";

	public static string ACTION_STARTINGBOOSTER_OUTOFMOVES = "StartingBooster ";

	public static string ACTION_WS_LR_OUTOFMOVES = "WS_LR ";

	public static string ACTION_WS_SB_OUTOFMOVES = "WS_SB ";

	public static string ACTION_LR_SB_OUTOFMOVES = "LR_SB ";

	public static string ACTION_WS_LR_SB_OUTOFMOVES = "WS_LR_SB ";

	public static string ACTION_FREE_PLAYSHOW = "Free Play Show";

	public static string ACTION_FREE_PLAYSCLICK = "Free Play Click";

	public static string ACTION_REWARD_SHOW = "Level Reward Show";

	public static string ACTION_REWARD_CLICK = "Level Reward Click";

	public static string ACTION_STOPAD_Admob_SHOW = "Stop Playing Admob Ad Show";

	public static string ACTION_STOPAD_Admob_CLICK = "Stop Playing Admob Ad Click";

	public static string ACTION_STOPAD_FB_SHOW = "Stop Playing FB Ad Show";

	public static string ACTION_STOPAD_FB_CLICK = "Stop Playing FB Ad Click";

	/// <summary>
	/// A plain prefix with no placeholder, unlike LEVEL; the level number has to be appended to it.
	/// </summary>
	public static string LABEL_LEVEL = "LV";

	public static string LABEL_LEVEL_RUSH = "Level Rush";

	public static string LABEL_SANTA_GIFT = "Santa's Gift";

	public static string CATEGORY_NOTIFICATION = "Notification";

	public static string ACTION_SHOW_FULLLIFE = "Full Life Notification Show";

	public static string ACTION_SHOW_TREASURE = "Treasure Notification Show";

	public static string ACTION_SHOW_SPIN = "Spin Notification Show";

	public static string ACTION_CLICK_FULLLIFE = "Full Life Notification Click";

	public static string ACTION_CLICK_TREASURE = "Treasure Notification Click";

	public static string ACTION_CLICK_SPIN = "Spin Notification Click";

	public static string ACTION_ENTER_TREASURE = "Treasure Notification Enter";

	public static string ACTION_ENTER_SPIN = "Spin Notification Enter";

	public static string CATEGORY_Map_Show = "Map Show";

	public static string CATEGORY_Spin_Page_Show = "Spin Page Show";

	public static string ACTION_Locked = "Locked";

	public static string ACTION_Free = "Free";

	public static string ACTION_Time_left = "Time left";

	public static string ACTION_Video_spin = "Video spin";

	public static string CATEGORY_Spin_Stop_Click = "Spin Stop Click";

	public static string ACTION_SWEETHUG_AD_ICON_CLICK = "Icon click";

	public static string ACTION_SWEETHUG_AD_STOP_PLAYING = "Stop playing";

	public static string REWARD_UNITY_CATEGORY = "Unity Ads";

	public static string REWARD_REQUEST_STARTINGBOOSTER = "Starting Booster Unity Ad Request";

	public static string REWARD_REQUEST_GETLIVES = "GetLivesVideo Unity Ad Request";

	public static string REWARD_REQUEST_DAILYSPINNER = "DailySpinVideo Unity Ad Request";

	public static string REWARD_REQUEST_LUCKY_CHEST = "Lucky Chest Unity Ad Request";

	public static string REWARD_FILLED_STARTINGBOOSTER = "Starting Booster Unity Ad Filled";

	public static string REWARD_FILLED_GETLIVES = "GetLivesVideo Unity Ad Filled";

	public static string REWARD_FILLED_DAILYSPINNER = "DailySpinVideo Unity Ad Filled";

	public static string REWARD_FILLED_LUCKY_CHEST = "Lucky Chest Unity Ad Filled";

	public static string REWARD_CLICK_STARTINGBOOSTER = "Starting Booster Unity Ad Click";

	public static string REWARD_CLICK_GETLIVES = "GetLivesVideo Unity Ad Entrance Click";

	public static string REWARD_CLICK_DAILYSPINNER = "DailySpinVideo Unity Ad Entrance Click";

	public static string REWARD_CLICK_LUCKY_CHEST = "Lucky Chest Unity Ad Click";

	public static string REWARD_REWARD_STARTINGBOOSTER = "Starting Booster Unity Ad Reward";

	public static string REWARD_REWARD_GETLIVES = "GetLivesVideo Unity Ad Reward";

	public static string REWARD_REWARD_DAILYSPINNER = "DailySpinVideo Unity Ad Reward";

	public static string REWARD_REWARD_LUCKY_CHEST = "Lucky Chest Unity Ad Reward";

	public static string CATEGORY_FRUITSHOP = "Fruit Shop";

	public static string CATEGORY_SALE = "Sale";

	public static string ACTION_SHOP_PURCHASE_SUCCESS = "Purchase Success";

	public static string ACTION_SHOP_PURCHASE_FAILED = "Purchase Failed";

	public static string ACTION_SHOP_PRODUCT_CLICK = "Shop Product Click";

	public static string ACTION_SHOP_PRODUCT_PURCHASED = "Shop Product Purchased";

	public static string ACTION_SHOP_PRODUCT_PURCHASED_FAILED = "Shop Product Purchased Failed";

	/// <summary>
	/// string.Format fills the {0} templates in this group: this one with "Gold" gives "Gold
	/// Purchased", and ACTION_SHOW_SALENAME with "Weekend" gives "Sale Weekend Show".
	/// </summary>
	public static string ACTION_SHOPNAME_PURCHASESUCCESS = "{0} Purchased";

	public static string ACTION_SHOPNAME_PURCHASEFAILED = "{0} Purchased Failed";

	public static string ACTION_SHOW_FRUITSHOP = "Fruit Shop Show";

	public static string ACTION_CLICK_FRUISHOP = "Fruit Shop Click";

	public static string ACTION_CLICK_FRUISHOP_SOURCE = "{0} Click";

	public static string ACTION_SHOW_SALENAME = "Sale {0} Show";

	public static string ACTION_CLICK_SALENAME = "Sale {0} Click";

	public static string ACTION_SALENAME_PURCHASESUCCESS = "Sale {0} Purchase Success";

	public static string ACTION_SALENAME_PURCHASEFAILED = "Sale {0} Purchase Failed";

	public static string LABEL_COINENOUGH = "Coins enough";

	public static string LABEL_COINLOW = "Coins low";

	public static string LABEL_COINORVIDEO = "Coins or Video";

	public static string LABEL_CVENOUGH = "CV_ enough";

	public static string LABEL_CVLOW = "CV_low";

	public static string LABEL_CVVIDEO = "CV_Video";

	public static string LABEL_COINS = "Coins";

	public static string LABEL_MAPICON = "MapIcon";

	public static string LABEL_NOADS_AFTER_PURCHASE = "No Ads After Purchase";

	public static string LABEL_BOOSTEROUT = "Booster Out";

	public static string LABEL_BOOSTERIN = "Booster In";

	public static string LABEL_PLAYON20 = "Play on 20";

	public static string LABEL_LIVES = "Lives";

	public static string LABEL_LEVELRUSH_REJOIN = "levelRush Rejoin";

	public static string LABEL_WINSTREAK_REJOIN = "winStreak Rejoin";

	public static string LABEL_SALE_PRPUP = "Popup";

	public static string LABEL_SALE_ICON = "Icon";

	/// <summary>
	/// Holds the same text as LABEL_NOADS_AFTER_PURCHASE, so reports cannot tell these two labels
	/// apart.
	/// </summary>
	public static string LABEL_SALE_NEW = "No Ads After Purchase";

	public static string ACTION_SHOW_LEVELFAILED = "Level Failed Show";

	public static string ACTION_CLICK_LEVELFAILED = "Level Failed Click";

	/// <summary>
	/// The tracker taken from the instantiated GAv4 prefab. It stays null if the prefab cannot be
	/// loaded or lacks the component.
	/// </summary>
	private GoogleAnalyticsV4 mGoogleAnalyticsV4;

	/// <summary>
	/// Backing field for GetInstance. Unity's null comparison also treats a destroyed instance as
	/// missing, so GetInstance then builds a new one.
	/// </summary>
	private static GaAnalyticsV4 mGaAnalyticsInstance;

	/// <summary>
	/// Runs during GetInstance's AddComponent call. The prefab copy is renamed GameGaV4 and becomes
	/// its own root object, not a child of this one.
	/// </summary>
	private void Awake()
	{
		if (mGoogleAnalyticsV4 == null)
		{
			UnityEngine.GameObject gameObject = (UnityEngine.Resources.Load("Prefabs/GAv4") as UnityEngine.GameObject);
			if (gameObject != null)
			{
				UnityEngine.GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject);
				mGoogleAnalyticsV4 = gameObject2.GetComponent<GoogleAnalyticsV4>();
				gameObject2.name = "GameGaV4";
			}
		}
	}

	public static GaAnalyticsV4 GetInstance()
	{
		if (mGaAnalyticsInstance == null)
		{
			UnityEngine.GameObject gameObject = new UnityEngine.GameObject();
			gameObject.name = "GaAnalyticsV4";
			gameObject.AddComponent<GaAnalyticsV4>();
			mGaAnalyticsInstance = gameObject.GetComponent<GaAnalyticsV4>();
			ZalvoRo.DontDesotyObjs.GetInstance().AddObj(gameObject);
		}
		return mGaAnalyticsInstance;
	}

	/// <summary>
	/// Builds one event hit that carries an explicit integer value, then logs all four fields after
	/// sending. The log line does not change what is sent.
	/// </summary>
	public static void SendGAData(string category, string action, string label, int value)
	{
		GetMGoogleAnalyticsV4().LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction(action).SetEventLabel(label)
			.SetEventValue(value));
		UnityEngine.Debug.Log(string.Format("FruitGoGA Event : ----------------------------------- =【{0}】-【{1}】-【{2}】-【{3}】", category, action, label, value));
	}

	/// <summary>
	/// The interval is multiplied by 1000 before it reaches the tracker, so passing 5 records 5000.
	/// Google Analytics timings are in milliseconds, which makes this argument seconds. The console
	/// line prints the unscaled value.
	/// </summary>
	public static void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		GetMGoogleAnalyticsV4().LogTiming(timingCategory, timingInterval * 1000, timingName, timingLabel);
		UnityEngine.Debug.Log(string.Format("FruitGoGA Timing : ----------------------------------- =【{0}】-【{1}】-【{2}】-【{3}】", timingCategory, timingName, timingLabel, timingInterval));
	}

	/// <summary>
	/// This overload is chosen when no integer value is passed; the label defaults to the empty
	/// string and the value sent is always 0. Unlike the other overload, it logs before sending, so
	/// the line appears even if the send throws.
	/// </summary>
	public static void SendGAData(string category, string action, string label = "")
	{
		UnityEngine.Debug.Log(string.Format("FruitGoGA Event : ----------------------------------- =【{0}】-【{1}】-【{2}】", category, action, label));
		GetMGoogleAnalyticsV4().LogEvent(category, action, label, 0L);
	}

	/// <summary>
	/// Goes through GetInstance, so any static send creates the tracker on first use. It returns
	/// null when the prefab could not be loaded, and the calling send method then throws a
	/// NullReferenceException.
	/// </summary>
	private static GoogleAnalyticsV4 GetMGoogleAnalyticsV4()
	{
		return GetInstance().mGoogleAnalyticsV4;
	}
}
