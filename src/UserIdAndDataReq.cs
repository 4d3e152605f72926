/*
 * Builds the request for the syncUserData.do call from the current user's id and language plus new
 * device and game info.
 */
using Net;
using System;

public class UserIdAndDataReq : BaseReq
{

    public String language;
    public String isNeedGameInfo;
    public String isNeedPromInfo;
    public String isNeedWinStrkInfo;
    public String clientShopVers; 
    public DeviceInfo deviInfo;
    public GameInfo gameInfo;
    public string protocol = "1.0";


    public UserIdAndDataReq(string isNeedPromInfo = "1", string isNeedWinStrkInfo = "1", string clientShopVers = "-1")
        : base("syncUserData.do")
    {
        userId = UserManager.Instance.UserId; 
        // Asks the server for game info, with "1", only when no user id is known yet; otherwise
        // sends "0".
        isNeedGameInfo = string.IsNullOrEmpty(userId) ? "1" : "0";
        this.isNeedPromInfo = isNeedPromInfo;
        this.isNeedWinStrkInfo = isNeedWinStrkInfo;
        this.clientShopVers = clientShopVers;
        deviInfo = new DeviceInfo();
        gameInfo = new GameInfo();
        language = UserManager.Instance.Language;
    }
}
