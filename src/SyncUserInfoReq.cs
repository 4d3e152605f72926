/*
 * Request for getUserInfo.do; gameInfo starts empty, and if the request waited for a user id,
 * syncUserDataListener fills it with pending level, prop and coin changes before sending.
 */
using ZalvoRo;
using Net;

public class SyncUserInfoReq : BaseReq {
    public string language;		  //用户语言类型
    public DeviceInfo deviInfo;
    public GameInfo gameInfo;

    public string UUID = string.Empty;//使用FB登录时FB的androidId fb id
    public string protocol = "1.0";			//协议号，随请求一起发送


    public SyncUserInfoReq()
        : base("getUserInfo.do") {
        userId = UserManager.Instance.UserId;
        UUID = UserManager.Instance.UUID;
        language = UserManager.Instance.Language;
        deviInfo = new DeviceInfo();
        gameInfo = new GameInfo();
    }
}
