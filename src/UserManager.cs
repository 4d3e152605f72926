// The user manager: the user's ids and flags (kept in PlayerPrefs
// under the NetConstants keys), the requests waiting for a user id, the user id / data sync and
// the change data (coins, levels, props) sent to the server since the last sync.
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using ZalvoRo;

public class UserManager
{
    /// <summary>
    /// A request parked until the user id arrives; syncUserDataListener replays it.
    /// </summary>
    public class WaitRequestItem
    {
        public BaseReq req;
        public Type type;
        public IBaseRequestListener listener;

        public WaitRequestItem(BaseReq req, Type type, IBaseRequestListener listener)
        {
            this.req = req;
            this.type = type;
            this.listener = listener;
        }
    }

    private static UserManager mInstance;

    private readonly Queue<WaitRequestItem> waitItems = new Queue<WaitRequestItem>();

    public OperationManager mOperationManager = new OperationManager();

    // True from sending syncUserData.do until its listener has the answer.
    public bool isUserIdRequesting;

    // Raised by syncUserDataListener once the user id has arrived.
    public VoidDelegate OnUserIdCompleted;

    // Set when server data arrived while a level was open; the map consumes it.
    public bool GameLoginNeedMergeServerData;

    public static UserManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new UserManager();
            }
            return mInstance;
        }
    }

    #region 用户信息
    // Empty until the server has given one; NetRequestManager tests it against string.Empty.
    public string UserId
    {
        get { return PlayerPrefs.GetString(NetConstants.PREF_KEY_USER_ID, string.Empty); }
        set { PlayerPrefs.SetString(NetConstants.PREF_KEY_USER_ID, value ?? string.Empty); }
    }

    // The Facebook user id; empty while nobody is logged in.
    public string UUID
    {
        get { return PlayerPrefs.GetString(NetConstants.PREF_KEY_FB_USER_ID, string.Empty); }
        set { PlayerPrefs.SetString(NetConstants.PREF_KEY_FB_USER_ID, value ?? string.Empty); }
    }

    // "0" is a user who never logged in (offered the first-login bonus).
    public string UserType
    {
        get { return PlayerPrefs.GetString(NetConstants.PREF_KEY_USER_TYPE, "0"); }
        set { PlayerPrefs.SetString(NetConstants.PREF_KEY_USER_TYPE, value ?? "0"); }
    }

    // "1" once the user has bought something (no ads); never null.
    public string BuySign
    {
        get { return PlayerPrefs.GetString(NetConstants.PREF_KEY_USER_BUYSIGN, "0"); }
        set { PlayerPrefs.SetString(NetConstants.PREF_KEY_USER_BUYSIGN, value ?? "0"); }
    }

    // The language code the game applied (LanguageUtils), English until one is applied.
    public string Language
    {
        get
        {
            string language = PlayerPrefs.GetString(LanguageUtils.CURRENT_LANGUAGE, string.Empty);
            return string.IsNullOrEmpty(language) ? LanguageUtils.Language_English : language;
        }
    }

    /// <summary>
    /// The server's product list version; "-1" before the first. A new version moves the current
    /// one to OldProductVersion, so ProductInfoCenter can tell the list changed.
    /// </summary>
    public string ProdtctVersion
    {
        get { return PlayerPrefs.GetString(NetConstants.PREF_KEY_PRODUCT_VERSION, "-1"); }
        set
        {
            string current = ProdtctVersion;
            if (string.IsNullOrEmpty(value) || value == current)
            {
                return;
            }
            PlayerPrefs.SetString(NetConstants.PREF_KEY_PRODUCT_OLDVERSION, current);
            PlayerPrefs.SetString(NetConstants.PREF_KEY_PRODUCT_VERSION, value);
        }
    }

    public string OldProductVersion
    {
        get { return PlayerPrefs.GetString(NetConstants.PREF_KEY_PRODUCT_OLDVERSION, "-1"); }
    }
    #endregion

    #region 等待 userId 的请求
    /// <summary>
    /// listener runs each time a user id arrives (its callers load what they hold already).
    /// </summary>
    public void AddUserIdReqListener(VoidDelegate listener)
    {
        OnUserIdCompleted += listener;
    }

    /// <summary>
    /// Null while none is waiting, or while a new id request runs (the rest wait for it).
    /// </summary>
    public WaitRequestItem GetNextWaitItem()
    {
        if (isUserIdRequesting || waitItems.Count == 0)
        {
            return null;
        }
        return waitItems.Dequeue();
    }

    public void RemoveAllWaitItems()
    {
        waitItems.Clear();
    }

    /// <summary>
    /// Parks a request made without a user id, and asks for the id.
    /// </summary>
    public void RequestUserIdAndData(BaseReq req, Type typeOfT, IBaseRequestListener listener)
    {
        waitItems.Enqueue(new WaitRequestItem(req, typeOfT, listener));
        RequestUserIdAndData();
    }

    /// <summary>
    /// syncUserData.do with the local changes; syncUserDataListener takes the answer. One at a
    /// time.
    /// </summary>
    public void RequestUserIdAndData()
    {
        if (isUserIdRequesting)
        {
            return;
        }
        isUserIdRequesting = true;
        UserIdAndDataReq req = new UserIdAndDataReq("1", "1", ProdtctVersion);
        FillChangeData(req.gameInfo);
        byte[] bytes = Encoding.UTF8.GetBytes(JsonMapper.ToJson(req));
        // StartRequestData always answers to a new syncUserDataListener.
        NetRequestManager.GetInstance().StartRequestData(req, bytes, null, typeof(UserIdAndDataResp), null);
    }

    /// <summary>
    /// getUserInfo.do after a login: UserInfoRequestListener saves the answer, then tells listener.
    /// </summary>
    public void SyncUserInfoFromServer(IRequestListener listener)
    {
        SyncUserInfoReq req = new SyncUserInfoReq();
        FillChangeData(req.gameInfo);
        NetRequestManager.GetInstance().RequestNetData(req, typeof(SyncUserInfoResp), new UserInfoRequestListener(listener));
    }
    #endregion

    #region 变更数据
    /// <summary>
    /// GameInfoManager records no changes, so they are what differs between the saved progress
    /// and the progress as last synced (kept under the NetConstants keys). Each is sent with its
    /// current value, which the server keeps: the coins held (0 = unchanged), the amount of each
    /// changed prop, "score,star" of each changed level.
    /// </summary>
    public int ChangedCoins
    {
        get
        {
            int coins = GameInfoManager.CreateInstance().coinAmount;
            return coins != PlayerPrefs.GetInt(NetConstants.GOLD_COUNT, 0) ? coins : 0;
        }
    }

    public Dictionary<string, string> GetLevelInfoChangeData()
    {
        Dictionary<string, string> synced = LoadSynced(NetConstants.LEVEL_INFO_DES);
        Dictionary<string, string> changes = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> level in CurrentLevels())
        {
            string old;
            if (!synced.TryGetValue(level.Key, out old) || old != level.Value)
            {
                changes[level.Key] = level.Value;
            }
        }
        return changes;
    }

    public Dictionary<string, string> GetPropInfoChangeData()
    {
        Dictionary<string, string> synced = LoadSynced(NetConstants.PROP_INFO_DES);
        Dictionary<string, string> changes = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> prop in CurrentProps())
        {
            string old;
            if (synced.TryGetValue(prop.Key, out old) ? old != prop.Value : prop.Value != "0")
            {
                changes[prop.Key] = prop.Value;
            }
        }
        return changes;
    }

    /// <summary>
    /// The current progress counts as synced: the change data becomes empty.
    /// </summary>
    public void ClearChangeData()
    {
        GameInfoManager gameInfo = GameInfoManager.CreateInstance();
        PlayerPrefs.SetInt(NetConstants.GOLD_COUNT, gameInfo.coinAmount);
        PlayerPrefs.SetString(NetConstants.LEVEL_INFO_DES, JsonMapper.ToJson(CurrentLevels()));
        PlayerPrefs.SetString(NetConstants.PROP_INFO_DES, JsonMapper.ToJson(CurrentProps()));
    }

    /// <summary>
    /// The account changed: the ids, flags and local progress of the old one are dropped.
    /// </summary>
    public void ClearUserInfo()
    {
        UserId = string.Empty;
        UUID = string.Empty;
        UserType = "0";
        BuySign = "0";
        GameInfoManager gameInfo = GameInfoManager.CreateInstance();
        for (int levelId = 1; levelId <= gameInfo.highestPassedLevel + 1; levelId++)
        {
            ArchiveManager.DeleteKey(levelId + GameInfoDefine.LevelHighestScore);
            ArchiveManager.DeleteKey(levelId + GameInfoDefine.LevelStars);
        }
        ArchiveManager.DeleteKey(GameInfoDefine.HighestPassedLevel);
        ArchiveManager.DeleteKey(GameInfoDefine.HeadIconMoveLevel);
        gameInfo.coinAmount = 0;
        for (int propId = NetConstants.PROP_SELECT_REMOVE; propId <= NetConstants.PROP_ADD_5_STEP; propId++)
        {
            gameInfo.SetToosAmount(LocalPropId(propId), 0);
        }
        ClearChangeData();
    }

    /// <summary>
    /// The server's progress replaces the local coins and props; levels and the highest passed
    /// level only rise (GameInfoManager keeps the best).
    /// </summary>
    public void LoadUserInfo(Net.GameInfo info)
    {
        if (info == null)
        {
            return;
        }
        GameInfoManager gameInfo = GameInfoManager.CreateInstance();
        gameInfo.highestPassedLevel = info.tallest;
        if (info.leveInfo != null)
        {
            foreach (KeyValuePair<string, string> level in info.leveInfo)
            {
                string[] result = level.Value.Split(',');
                int levelId = int.Parse(level.Key);
                gameInfo.SetLevelHighestScore(levelId, int.Parse(result[0]));
                gameInfo.SetLevelStars(levelId, int.Parse(result[1]));
            }
        }
        if (info.propInfo != null)
        {
            foreach (KeyValuePair<string, string> prop in info.propInfo)
            {
                gameInfo.SetToosAmount(LocalPropId(int.Parse(prop.Key)), int.Parse(prop.Value));
            }
        }
        // Set last: it raises the coin change event for the UI.
        gameInfo.coinAmount = info.goldInfo;
        ClearChangeData();
    }

    // Fills a request's game info with the change data and the highest passed level.
    private void FillChangeData(Net.GameInfo info)
    {
        info.goldInfo = ChangedCoins;
        info.tallest = GameInfoManager.CreateInstance().highestPassedLevel;
        info.leveInfo = GetLevelInfoChangeData();
        info.propInfo = GetPropInfoChangeData();
    }

    // levelId -> "score,star" for every level with a result.
    private Dictionary<string, string> CurrentLevels()
    {
        GameInfoManager gameInfo = GameInfoManager.CreateInstance();
        Dictionary<string, string> levels = new Dictionary<string, string>();
        for (int levelId = 1; levelId <= gameInfo.highestPassedLevel + 1; levelId++)
        {
            int score = gameInfo.GetLevelHighestScore(levelId);
            int star = gameInfo.GetLevelStars(levelId);
            if (score > 0 || star > 0)
            {
                levels[levelId.ToString()] = score + "," + star;
            }
        }
        return levels;
    }

    // Server prop id (NetConstants.PROP_*) -> amount held.
    private Dictionary<string, string> CurrentProps()
    {
        GameInfoManager gameInfo = GameInfoManager.CreateInstance();
        Dictionary<string, string> props = new Dictionary<string, string>();
        for (int propId = NetConstants.PROP_SELECT_REMOVE; propId <= NetConstants.PROP_ADD_5_STEP; propId++)
        {
            props[propId.ToString()] = gameInfo.GetToolAmount(LocalPropId(propId)).ToString();
        }
        return props;
    }

    // The tool key GameInfoManager saves a server prop under.
    private static string LocalPropId(int serverPropId)
    {
        return PropsPriceToLocalUtil.ServerToLocal(serverPropId.ToString()).ToString();
    }

    private static Dictionary<string, string> LoadSynced(string key)
    {
        string json = PlayerPrefs.GetString(key, string.Empty);
        return string.IsNullOrEmpty(json) ? new Dictionary<string, string>() : JsonMapper.ToObject<Dictionary<string, string>>(json);
    }
    #endregion
}
