/*
 * Payload for a full user sync: identity, a device snapshot, an empty GameInfo, and three need
 * flags telling the server which data to return.
 */
using Net;

public class SyncUserData {

    public string userId;			//用户编号
    public string language;		  //用户语言类型
    public string isNeedGameInfo;	//是否需要拉取游戏存储信息 1 需要；2 不需要
    public string isNeedPromInfo;	//是否需要拉取活动促销信息 1 需要；2 不需要
    public string isNeedWinStrkInfo;	//是否需要拉取通关支付活动信息 1 需要；2 不需要
    public string clientShopVers;  // 商品列表版本号
    public DeviceInfo deviInfo;
    public GameInfo gameInfo;
    public string protocol = "1.0";			//协议号，随请求一起发送

    /// <summary>
    /// The defaults ask for game, promotion and win-streak data, and clientShopVers stays "-1"
    /// unless the caller passes another version.
    /// </summary>
    public SyncUserData(string isNeedGameInfo = "1", string isNeedPromInfo = "1", string isNeedWinStrkInfo = "1", string clientShopVers = "-1") {
        userId = UserManager.Instance.UserId;
        language = UserManager.Instance.Language;
        this.isNeedGameInfo = isNeedGameInfo;
        this.isNeedPromInfo = isNeedPromInfo;
        this.isNeedWinStrkInfo = isNeedWinStrkInfo;
        this.clientShopVers = clientShopVers;
        deviInfo = new DeviceInfo();
        gameInfo = new GameInfo();
    }
}
